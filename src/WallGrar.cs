/*
 * Damages everything in a gear trap's zone continuously and drags survivors around the gear. The
 * trap attacks automatically with a non-looping animation. It keeps one looping chainsaw sound
 * playing while anything is inside and stops that sound before the trap is destroyed.
 */
using UnityEngine;

public class WallGrar : TrapBase
{
    private AudioSource sfxSource;

    /// <summary>
    /// The animator's object, used as the centre that survivors are pushed around.
    /// </summary>
    private GameObject gearCenter;

    protected override void Start()
    {
        base.Start();

        autoAttack = true;
        controller.SetLoop(false);
        gearCenter = controller.animator.gameObject;
    }

    protected override void ExecuteObjectsInDamage()
    {
        // sfxSource doubles as the playing flag: the sound starts when the zone fills and stops
        // when it empties.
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

            // Scaling by deltaTime makes Info.Damage and Info.Offset per-second rates.
            if (instance.GetDamage(Info.Damage * Time.deltaTime, this))
            {
                killCount++;
                continue;
            }

            if (!(instance is IShifted shifted))
                continue;

            var dir = item.transform.position - gearCenter.transform.position;
            // Cross(up, dir) is the horizontal tangent to the radius. Example: an object at +x
            // from the centre is pushed toward -z.
            var offset = Vector3.Cross(Vector3.up, dir).normalized;
            shifted.Shifted(offset, Info.Offset * Time.deltaTime, this);

     
            Vector3 shakeOffset = Random.insideUnitSphere * Info.ShakeRange;
            shakeOffset.y = 0;
            item.transform.position += shakeOffset;

        }

        base.ExecuteObjectsInDamage();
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
