/*
 * A punching trap that damages each target once per contact and shoves survivors along its facing
 * direction. If the fist meets a wall while attacking, it retracts at once and reports no hit.
 */
using System;
using UnityEngine;

public class Fist : TrapBase
{
    public override bool OnTrapDamage(GameObject other, GameObject damageObject, bool isEnter)
    {
        if (!base.OnTrapDamage(other, damageObject, isEnter))
        {
            return false;
        }

        // The object's layer is turned into a one-bit mask and tested against the Wall layer mask.
        if (isAttack && EnumExt.ContainsAny(1 << other.layer, LayerMask.GetMask("Wall")))
        {
            controller.SetBack(true, false);
            isAttack = false;
            return false;
        }

        return true;
    }

    protected override void ExecuteObjectsInDamage()
    {
        foreach (GameObject g in inTrapDamageGameObjects)
        {
            int id = g.GetInstanceID();
            if (!HurtList.Contains(id))
            {
                IDamageable target = g.GetComponent<IDamageable>();
                if (target != null)
                {
                    if (!target.GetDamage(Info.Damage, this))
                    {
                        IPushed target1 = target as IPushed;
                        if (target1 != null)
                        {
                            killCount++;
                            float groundSize = GlobalInfos.Get<float>(TerrainAttribute.Size);
                            // Push distance scales with terrain size, so Displacement 2 on size
                            // 1.5 moves 3 units. Only pushed targets join HurtList, and each push
                            // also raises killCount.
                            target1.Pushed(transform.forward, Info.Displacement * groundSize, this);
                            HurtList.Add(id);
                        }
                    }
                }
            }
        }
        
        base.ExecuteObjectsInDamage();
    }

    public override void ForwardStateEnter()
    {
        base.ForwardStateEnter();
        TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.Props_Human_Fist);
    }
}
