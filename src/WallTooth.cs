/*
 * Damages everything in a wall trap's zone continuously, with a looping attack started on
 * activation. A looping chainsaw sound plays while anything is inside, and survivors get a random
 * horizontal shake. The sound is stopped before the trap is destroyed.
 */
using UnityEngine;

public class WallTooth : TrapBase
{
    private AudioSource sfxSource;

    protected override void Start()
    {
        base.Start();

        autoAttack = true;
        controller.SetLoop(true);
    }

    protected override void ExecuteObjectsInDamage()
    {
        if (inTrapDamageGameObjects.Count > 0 && sfxSource == null)
        {
            sfxSource = TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.Props_Human_Chainsaw, true, 1);
        }
        else if (inTrapDamageGameObjects.Count == 0 && sfxSource != null)
        {
            TMonoSingleton<AudioManager>.Instance.StopSFX(ref sfxSource);
        }

        foreach (var item in inTrapDamageGameObjects)
        {
            if (!(item.GetComponent<IDamageable>() is {} instance))
                continue;

            // Info.Damage is a per-second rate, scaled by deltaTime each call; a true result
            // counts a kill.
            if (instance.GetDamage(Info.Damage * Time.deltaTime, this))
            {
                killCount++;
                continue;
            }
            
            Vector3 randomPos = Random.insideUnitSphere * Info.ShakeRange;
            randomPos.y = 0;
            item.transform.position += randomPos;
        }

        base.ExecuteObjectsInDamage();
    }

    protected override void Active(bool isPlace)
    {
        // isPlace is ignored: the base always receives true, and then the attack starts.
        base.Active(true);
        controller.Attack(true);
    }

    public override void DestroyTrap(bool isSold)
    {
        if (sfxSource != null)
        {
            TMonoSingleton<AudioManager>.Instance.StopSFX(ref sfxSource);
        }

        base.DestroyTrap(isSold);
    }
}
