/*
 * Works as a timed bomb: the first damage contact starts a clock and plays both boom effects each
 * fixed step. Once ExplosionTime has passed, the next ExecuteObjectsInDamage damages every
 * IDamageable in the area, counts kills, stops the effects and destroys the trap.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicBox : TrapBase
{
    private float readyTime;
    private bool markBlast;
    private bool markTime;
    private float startTime;
    private List<int> knownPlayer = new List<int>();
    [SerializeField]
    private ParticleSystem Boom1, Boom2;

    protected override void Start()
    {
        readyTime = GetExplosionTime();
        markBlast = false;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (markTime)
        {
            startTime += Time.deltaTime;
            // Example: ExplosionTime 3 with a 0.02 s step sets markBlast after about 150 steps.
            if (startTime > readyTime)
            {
                markBlast = true;
            }
            Boom1.Play();
            Boom2.Play();
        }
    }


    public override bool OnTrapDamage(GameObject other, GameObject damageObject, bool isEnter)
    {
        markTime = true;
        isAttack = true;
        return base.OnTrapDamage(other, damageObject, isEnter);
    }

    protected override void ExecuteObjectsInDamage()
    {
        // Before the timer runs out, objects in the area take no damage.
        if (!markBlast)
        {
            return;
        }
        
        foreach (var item in inTrapDamageGameObjects)
        {
            IDamageable ichunk = item.GetComponent<IDamageable>();
            if (ichunk != null)
            {
                if (ichunk.GetDamage(Info.Damage,this))
                {
                    killCount++;
                }
            }
        }

        base.ExecuteObjectsInDamage();
        Boom1.Stop();
        Boom2.Stop();
        DestroyTrap(this);
    }

    private float GetExplosionTime()
    {
        return (Info as TrapInfo_MusicBox).ExplosionTime;
    }
}
