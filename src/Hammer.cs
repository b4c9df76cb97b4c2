/*
 * Hits each object in the damage area once per HurtList entry. When GetDamage returns false and
 * the object can be stunned, the hammer stuns it for VertigoTime and also flattens it for that
 * time if it can be deformed.
 */
using UnityEngine;

public class Hammer: TrapBase
{
    protected override void Start()
    {
        base.Start();
        controller.SetBackSpeed(1, false);
    }

    protected override void ExecuteObjectsInDamage()
    {
        foreach (var item in inTrapDamageGameObjects)
        {
            int value = item.GetInstanceID();
            if (!HurtList.Contains(value))
            {
                IDamageable damageable = item.GetComponent<IDamageable>();
                // Only a false result records the object in HurtList; objects for which GetDamage
                // returns true are tried again on later calls.
                if (damageable != null && !damageable.GetDamage(Info.Damage, this))
                {
                    HurtList.Add(value);
                    IStun istun = item.GetComponent<IStun>();
                    if (istun != null)
                    {
                        istun.Stun(GetBuffTime());
                        IDeformedable ideformedable = item.GetComponent<IDeformedable>();
                        if (ideformedable != null)
                        {
                            // Scale (1, 0.2, 1) squashes height to a fifth.
                            ideformedable.Deform(new Vector3(1, 0.2f, 1), GetBuffTime());
                        } 
                    }
                }
            }
        }
        base.ExecuteObjectsInDamage();
    }

    private float GetBuffTime()
    {
        return (Info as TrapInfo_Hammer).VertigoTime;
    }
}
