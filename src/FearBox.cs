/*
 * A fear trap that frightens enemies entering its damage area. The first contact starts a timer:
 * for CD seconds the effect plays and isAttack stays set, then for Displacement more seconds
 * contacts are refused, and after that the timer resets. Each object is affected once until it
 * leaves.
 */
using System;
using UnityEngine;

public class FearBox : TrapBase
{
    float timeControl;

    bool markCD;
    bool markTime;

    [SerializeField]
    ParticleSystem Fear;

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (markTime)
        {
            timeControl += Time.deltaTime;

            Fear.Play();
            // With CD 2 and Displacement 3, the trap acts for 2 seconds, is blocked until 5
            // seconds, and then resets.
            if (timeControl > Info.CD)
            {
                isAttack = false;
                Fear.Stop();
                markCD = true;
            }
            if (timeControl > Info.Displacement + Info.CD)
            {
                markCD = false;
                timeControl = 0;
                markTime = false;
            }
        }
    }

    public override bool OnTrapDamage(GameObject other, GameObject damageObject, bool isEnter)
    {
        if (markCD)
            return false;

        isAttack = true;
        markTime = true;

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
                    // TimeInterval is passed as the damage amount. A true result counts as a kill,
                    // and killed targets are not added to HurtList.
                    if (!target.GetDamage(GetTimeInterval(), this))
                    {
                        HurtList.Add(id);
                        IFear target1 = g.GetComponent<IFear>();
                        if (target1 != null)
                        {
                            Vector2Int gridIndex;
                            // The event manager turns the trap's world position into a grid index,
                            // and that cell is handed to the fear effect.
                            TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, transform.position, false, out gridIndex);
                            // The detection range is truncated to an int, so 2.7 becomes 2.
                            target1.Fear((int)GetDetectionRange(), GetBuffTime(), GetDecelerationRate(), gridIndex);
                        }
                    }
                    else
                    {
                        killCount++;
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
        return (Info as TrapInfo_FearBox).BuffTime;
    }

    float GetDecelerationRate()
    {
        return (Info as TrapInfo_FearBox).DecelerationRate;
    }

    float GetDetectionRange()
    {
        return (Info as TrapInfo_FearBox).DetectionRange;
    }

    float GetTimeInterval()
    {
        return (Info as TrapInfo_FearBox).TimeInterval;
    }
}
