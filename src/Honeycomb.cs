/*
 * Sends a bee after the first object to enter the damage area. While markLerpMove is set,
 * FixedUpdate moves Bee toward that object at 5 units per second; otherwise it returns Bee to the
 * position recorded when the chase began. Damage, scaled by the step time, is dealt only while the
 * bee is within 0.2 units of the target on x and z. OnTrapDamage starts a chase only when the
 * damage list is empty, and a kill or the target leaving ends it.
 */
using UnityEngine;

public class Honeycomb :TrapBase
{
    [SerializeField]
    private ParticleSystem EffectBee;
    [SerializeField]
    private GameObject Bee;
    /// <summary>
    /// Vector3.up marks that no home position has been recorded yet.
    /// </summary>
    private Vector3 beePosition = Vector3.up;
    /// <summary>
    /// key lets the home position be recorded only on the first chase step; afterward it keeps
    /// counting down below zero.
    /// </summary>
    int key = 1;
    private bool markLerpMove = false;

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (markLerpMove)
        {
            if (key-- > 0)
            {
                beePosition = Bee.transform.position;
            }

            BeeMovedWithChild();
        }
        
        // Reaching the home position clears the chase flag.
        if (beePosition == Bee.transform.position)
        {
            markLerpMove = false;
        }

        if (!markLerpMove && beePosition != Vector3.up)
        {
            BeeMovedBack();
        }
    }

    public override bool OnTrapDamage(GameObject other, GameObject triggerObject, bool isEnter)
    {
        if (inTrapDamageGameObjects.Count > 0)
        {
            return false;
        }
        autoAttack = true;
        markLerpMove = true;
        return base.OnTrapDamage(other, triggerObject, isEnter);
    }

    protected override void ExecuteObjectsInDamage()
    {
        foreach (var item in inTrapDamageGameObjects)
        {
            // DistanceJudgment always checks the first object, the one the bee chases.
            if (!DistanceJudgment())
            {return;}

            IDamageable idamageable = item.GetComponent<IDamageable>();
            if (idamageable == null)
            {
                return;
            }

            // Damage per second scaled by the step; base.ExecuteObjectsInDamage only runs on this
            // kill branch.
            if (idamageable.GetDamage(Info.Damage * Time.deltaTime, this))
            {
                EffectBee.Stop();
                killCount++;
                base.ExecuteObjectsInDamage();
                markLerpMove = false;
                return;
            }

            EffectBee.transform.position = item.transform.position;
            EffectBee.Play();
        }
    }

    public override bool OnTrapDamageExit(GameObject other, GameObject damageObject)
    {
        EffectBee.Stop();
        markLerpMove = false;
        return base.OnTrapDamageExit(other, damageObject);
    }

    private void BeeMovedWithChild()
    {
        // With a 0.02 s step the bee moves 0.1 units per call.
        float moveSpeed = 5f * Time.deltaTime;
        if (inTrapDamageGameObjects.Count != 0)
        {
            Bee.transform.position = Vector3.MoveTowards(Bee.transform.position, inTrapDamageGameObjects[0].transform.position, moveSpeed);
        }
        else
        {
            markLerpMove = false;
            EffectBee.Stop();
        }
        
    }

    private void BeeMovedBack()
    {
        if (beePosition == Vector3.up ||Bee.transform.position != beePosition )
        {
            float moveSpeed = 5f * Time.deltaTime;
            Bee.transform.position = Vector3.MoveTowards(Bee.transform.position, beePosition, moveSpeed);
        }
    }

    private bool DistanceJudgment()
    {
        // Ignores height; needs a non-empty damage list.
        if (Mathf.Abs(inTrapDamageGameObjects[0].transform.position.x - Bee.transform.position.x) < 0.2f
            && (Mathf.Abs(inTrapDamageGameObjects[0].transform.position.z - Bee.transform.position.z) < 0.2f))
        {
            return true;
        }

        return false;
    }

}
