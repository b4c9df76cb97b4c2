/*
 * Hits each object in the damage area once per HurtList entry and counts kills. Survivors that can
 * be shifted are launched upward by Info.Offset, with a pooled effect played at the trap.
 */
using UnityEngine;

public class Spike: TrapBase
{
    [SerializeField]private GameObject activationEffectPrefab;
    private GameObjectPool activationEffectPool;//激活特效预制体

    protected override void Start()
    {
        base.Start();
        activationEffectPool = TrapManager.Instance.GetPool(activationEffectPrefab);
    }

    protected override void  ExecuteObjectsInDamage()
    {
        foreach (var item in inTrapDamageGameObjects)
        {
            int value = item.GetInstanceID();
            if (!HurtList.Contains(value))
            {
                IDamageable idamageable = item.GetComponent<IDamageable>();
                if (idamageable != null)
                {
                    // Killed objects are not added to HurtList; survivors are recorded whether or
                    // not they can be shifted.
                    if (idamageable.GetDamage(Info.Damage,this))
                    {
                        killCount++;
                    }
                    else if (idamageable is IShifted)
                    {
                        (idamageable as IShifted).Shifted(Vector3.up, Info.Offset, this);
                        TrapManager.Instance.PlayEffect(activationEffectPool, transform.position);
                        HurtList.Add(value);
                    }
                    else
                    {
                        HurtList.Add(value);
                    }
                }
            }
        }
        base.ExecuteObjectsInDamage();
    }
    
    public override void ForwardStateEnter()
    {
        base.ForwardStateEnter();
        // Each extension plays the stab sound.
        AudioManager.Instance.PlaySFX(AudioType.Props_Human_StabWound);
    }
}
