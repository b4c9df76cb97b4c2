/*
 * Flies a dart that passes through targets, hurting each collider at most once, and ends only at a
 * wall. It starts inactive and is armed when it leaves a Wall-layer collider. A non-lethal hit on
 * an IShifted target pushes it along the dart's forward and plays a blood effect and a sound.
 * Destroy reuses Init to reset the dart's state, plays the break effect and hands the object back
 * to its DartsDoor.
 */
using System.Collections.Generic;
using UnityEngine;

public class Dart : ProjectileBase
{
    [SerializeField]
    private GameObject destroyEffectPrefab;
    [SerializeField]
    private GameObject bloodEffectPrefab;

    int killCount;

    /// <summary>
    /// A dart is not destroyed on a hit, so this list is what stops it from hitting the same
    /// survivor again during one flight.
    /// </summary>
    List<int> HurtList = new List<int>();
    BulletDamage bulletDamage = new BulletDamage();

    GameObjectPool destroyEffectPool;
    GameObjectPool bloodEffectPool;

    protected override void OnAwake()
    {
        destroyEffectPool = TSingleton<TrapManager>.Instance.GetPool(destroyEffectPrefab);
        bloodEffectPool = TSingleton<TrapManager>.Instance.GetPool(bloodEffectPrefab);
    }

    public override void Init()
    {
        base.Init();
        isActive = false;
        HurtList.Clear();
        killCount = 0;
        bulletDamage.Clear();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!isActive) return;

        if (trap.IsTarget(other.gameObject, true))
        {
            if (HurtList.Contains(other.GetInstanceID()))
                return;

            IDamageable damageable = other.gameObject.GetComponent<IDamageable>();
            if (damageable == null) return;

            // No Destroy here: the dart keeps flying after a hit.
            var damage = bulletDamage.PeopleDamage(trap.Info.Damage, GetTrapBulletDamagePercentage());

            if (damageable.GetDamage(damage, trap))
            {
                trap.killCount++;
                killCount++;
                return;
            }

            IShifted shifted = damageable as IShifted;
            if (shifted == null) return;

            TSingleton<TrapManager>.Instance.PlayEffect(bloodEffectPool, transform.position);
            shifted.Shifted(transform.forward, trap.Info.Offset, trap);
            HurtList.Add(other.GetInstanceID());
            TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.Props_Human_Darts, false, 1);
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Wall"))
        {
            if (!m_isRotating)
            {
                Destroy();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Wall"))
        {
            isActive = true;
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        // Init doubles as the reset, clearing the active flag, the hit list, the kill count and
        // the damage state; it also runs base.Init again.
        Init();
        TSingleton<TrapManager>.Instance.PlayEffect(destroyEffectPool, transform.position);
        ((DartsDoor)trap).DestroyDart(gameObject);//破坏并回收
    }
    
    private float GetTrapBulletDamagePercentage()
    {
        // Requires trap.Info to be a TrapInfo_DartsDoor; another type makes info null and the next
        // line throws.
        TrapInfo_DartsDoor info = trap.Info as TrapInfo_DartsDoor;
        return info.DamagePercentage;
    }
}
