/*
 * Moves a damage area back and forth between the Forward and Backward child points. Each cooldown
 * finish clears HurtList and tweens the area to the other point over AttackDuration. Objects in
 * the area are hurt once per pass, and a looping chainsaw sound plays whenever the area holds
 * anything. _Place must run before OnCDFinish, since it finds the points and the area.
 */
using System.Collections.Generic;
using EasyTweener;
using UnityEngine;

public class PowerGrid: TrapBase
{
    protected override void Awake()
    {
        // Set before base.Awake runs.
        autoAttack = true;
        base.Awake();
    }

    private AudioSource sfxSource;
    private Transform[] PingtongPosition;
    private Transform attackArea;//攻击区域
    private int locIndex = 0;//位置下标

    private ElementContainer m_elementContainer;

    protected override void _Place()
    {
        base._Place();
        PingtongPosition = new Transform[2];
        PingtongPosition[0] =  transform.Find("Forward");
        PingtongPosition[1] =  transform.Find("Backward");
        attackArea = transform.Find("AttackArea");
        m_elementContainer = attackArea.Find("ElementContainer").GetComponent<ElementContainer>();
        // Starts at Forward, so the first cooldown moves it toward Backward (index 0 + 1, mod 2 =
        // 1: starts at 0, increments to 1, mod 2 gives 1).
        locIndex = 0;
        attackArea.position = PingtongPosition[0].position;
        TrapInfo_PowerGrid cInfo = Info as TrapInfo_PowerGrid;
        // Loads the electric buff from the trap's info into the area's element.
        m_elementContainer.Element.BuffDataPack = cInfo.ElectricBuff;
    }

    protected override void OnCDFinish()
    {
        // Clearing HurtList lets every object be hurt again on the next pass.
        HurtList.Clear();
        locIndex++;
        locIndex %= 2;
        attackArea.DoTranslate(PingtongPosition[locIndex].position, Info.AttackDuration,TweenMode.Smooth);
        base.OnCDFinish();
    }

    protected override void ExecuteObjectsInDamage()
    {
        // The null checks keep at most one looping source, started on the first occupied call and
        // stopped on the first empty one.
        if (inTrapDamageGameObjects.Count > 0 && sfxSource==null)
        {
            sfxSource = AudioManager.Instance.PlaySFX(AudioType.Props_Human_Chainsaw, true);
        }
        else if(inTrapDamageGameObjects.Count == 0 && sfxSource!=null)
        {
            AudioManager.Instance.StopSFX(ref sfxSource);
        }

        foreach (var item in inTrapDamageGameObjects)
        {
            int temp = item.GetInstanceID();
            if (!HurtList.Contains(temp))
            {
                // Every object in the damage list needs an EnemyController, since GetDamage is
                // called through it as IDamageable.
                HurtList.Add(temp);
                ((IDamageable)item.GetComponent<EnemyController>()).GetDamage(Info.Damage,this);
            }
        }
        base.ExecuteObjectsInDamage();
    }
    
    public override bool OnTrapDamageExit(GameObject other, GameObject damageObject)
    {
        int ID = other.GetInstanceID();
        // Leaving the area removes the record, so re-entering during the same pass hurts again.
        if (HurtList.Contains(ID))
        {
            HurtList.Remove(ID);
        }
        return base.OnTrapDamageExit(other, damageObject);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (sfxSource != null)
        {
            AudioManager.Instance.StopSFX(ref sfxSource);
        }
    }
}
