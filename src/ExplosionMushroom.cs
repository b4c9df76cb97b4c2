/*
 * A mushroom trap that poisons enemies rather than hitting them directly. A damage contact
 * squashes the mushroom and starts a cooldown of WaitTime seconds, during which further contacts
 * are refused. FixedUpdate then restores its shape and clears isAttack. Each object is poisoned
 * once while it stays inside, because its id sits in HurtList until OnTrapDamageExit removes it.
 */
using UnityEngine;

public class ExplosionMushroom : TrapBase
{
    public GameObject mushroom;
    bool markCD;
    float timeControl;

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (markCD)
        {
            timeControl += Time.deltaTime;
            if (timeControl > Info.WaitTime)
            {
                markCD = false;
                isAttack = false;
                mushroom.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                timeControl = 0;
            }
        }
    }

    public override bool OnTrapDamage(GameObject other, GameObject damageObject, bool isEnter)
    {
        if (markCD)
            return false;

        isAttack = true;
        markCD = true;

        // Flattening Y to 0.1 shows the burst; FixedUpdate sets the scale back to 0.7 on all axes.
        mushroom.transform.localScale = new Vector3(0.7f, 0.1f,0.7f);
        return base.OnTrapDamage(other, damageObject, isEnter);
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
                    // The id is recorded even when the object has no IPoison component, so the
                    // object is skipped until it leaves and comes back.
                    HurtList.Add(id);
                    IPoison target1 = g.GetComponent<IPoison>();
                    if (target1 != null)
                    {
                        // Damage, slowdown and duration all go into the poison; no direct
                        // GetDamage call is made here.
                        target1.Poison(Info.Damage, GetDecelerationRate(), GetBuffTime(), this);
                    }
                }
            }
        }
    }

    public override bool OnTrapDamageExit(GameObject other, GameObject damageObject)
    {
        int id = other.GetInstanceID();

        if (HurtList.Contains(id))
        {
            HurtList.Remove(id);
        }

        return base.OnTrapDamageExit(other, damageObject);
    }

    float GetBuffTime()
    {
        return (Info as TrapInfo_ExplosionMushroom).BuffTime;
    }

    float GetDecelerationRate()
    {
        return (Info as TrapInfo_ExplosionMushroom).DecelerationRate;
    }
}
