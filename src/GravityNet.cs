/*
 * Runs a net that anything with a BoxCollider can set off; it alternates attack and wait phases in
 * FixedUpdate. throughHuman tracks caught targets with their remaining buff time.
 * ExecuteObjectsInTrigger raises each tracked target's BoxCollider height to 1.5 and adds it to
 * the trigger list. RecoveryList counts each timer down and, when it runs out, shrinks the
 * collider to ColliderSize and drops the target.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pairs a caught object with its remaining buff time in seconds.
/// </summary>
class Villain
{
    public GameObject villainObj;
    public float villainTime;

    public Villain(GameObject obj, float justTime)
    {
        villainObj = obj;
        villainTime = justTime;
    }
}

public class GravityNet : TrapBase
{
    /// <summary>
    /// Collider height restored when a target's time runs out.
    /// </summary>
    private float ColliderSize = 0.17f;
    private float waitTime;
    private float attackTime;
    private bool markWait = false;
    private bool markAttack = false;
    private List<Villain> throughHuman = new List<Villain>();
    private float continueTime;
    [SerializeField]
    private ParticleSystem Net;

    protected override void Start()
    {
        waitTime = Info.WaitTime;
        attackTime = GetAttackTime();
        continueTime = GetBuffTime();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // markAttack starts a cycle: AttackTime seconds with the net playing and isAttack set,
        // then WaitTime seconds idle, after which both flags clear and a new trigger is needed.
        if (markAttack)
        {
            if (markWait)
            {
                // Time.deltaTime inside FixedUpdate is the fixed step, so these counters run in
                // seconds.
                waitTime -= Time.deltaTime;
                if (waitTime < 0f)
                {
                    markWait = false;
                    markAttack = false;
                    waitTime = Info.WaitTime;
                }
            }
            else
            {
                Net.Play();
                isAttack = true;
                attackTime -= Time.deltaTime;
                if (attackTime < 0f)
                {
                    isAttack = false;
                    markWait = true;
                    attackTime = GetAttackTime();
                    Net.Stop();
                }
            }
        }

        if (throughHuman.Count > 0)
        {
            HandleLest();
        }
    }

    public override bool OnTrapTrigger(GameObject other, GameObject damageObject, bool isEnter)
    {
        if (other.GetComponent<BoxCollider>() != null)
        {
            markAttack = true;
            // New targets are only taken outside the wait phase, and a target already in the list
            // is not added twice.
            if (!markWait && !ChackAdd(ref other))
            {
                Villain villain = new Villain(other, GetBuffTime());
                throughHuman.Add(villain);
                return true;
            }
        }
        // Returns true in every case, including objects without a BoxCollider.
        return true;
    }

    protected override void ExecuteObjectsInTrigger()
    {
        foreach (var item in throughHuman)
        {
            // Skips targets already added and those destroyed since capture.
            if (!inTrapTriggerGameObjects.Contains(item.villainObj) && item.villainObj)
            {
                BoxCollider boxCollider =  item.villainObj.GetComponent<BoxCollider>();
                Vector3 size = boxCollider.size;
                boxCollider.size = new Vector3(size.x,1.5f,size.z);
                inTrapTriggerGameObjects.Add(item.villainObj);
            }
        }
    }

    /// <summary>
    /// Returns true when other is already tracked.
    /// </summary>
    private bool ChackAdd(ref GameObject other)
    {
        for (int i = 0; i < throughHuman.Count; i++)
        {
            if (throughHuman[i].villainObj == other)
            {
                return true;
            }
        }
        return false;
    }

    private void HandleLest()
    {
        RecoveryList();
    }

    private void RecoveryList()
    {
        // i only advances when nothing is removed, since removal shifts the next entry into slot
        // i.
        for (int i = 0; i < throughHuman.Count;)
        {
            if (throughHuman[i].villainTime < 0f)
            {
                // A target destroyed while caught has no collider left to restore.
                if (throughHuman[i].villainObj)
                {
                    BoxCollider boxCollider = throughHuman[i].villainObj.GetComponent<BoxCollider>();
                    Vector3 size = boxCollider.size;
                    boxCollider.size = new Vector3(size.x,ColliderSize,size.z);
                }
                throughHuman.Remove(throughHuman[i]);
            }
            else
            {
                // Example: BuffTime 0.05 with a 0.02 s step goes 0.05, 0.03, 0.01, -0.01, and the
                // entry is removed on the step after.
                throughHuman[i].villainTime -= Time.deltaTime;
                i++;
            }
        }
    }

    private float GetBuffTime()
    {
        return (Info as TrapInfo_GravityNet).BuffTime;
    }

    private float GetAttackTime()
    {
        return (Info as TrapInfo_GravityNet).AttackTime;
    }
}
