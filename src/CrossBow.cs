/*
 * Flies a crossbow bolt from its trap and removes it at its first valid hit or at a wall. Init
 * starts a Parabola-mode tween that feeds UpdateVelocity a value going from 0 to trap.Info.Speed
 * over a duration of 1. A hit on a target calls Destroy first, so each flight deals damage once. A
 * survivor that implements IShifted is also pushed back and gets a blood effect and a sound.
 * Destroy resets the bolt's state, stops the tween, plays the break effect and hands the object
 * back to its CrossBowDoor for recycling.
 */
using System.Collections.Generic;
using EasyTweener;
using UnityEngine;

public class CrossBow : ProjectileBase
{
    [SerializeField]
    private GameObject destroyEffectPrefab;
    [SerializeField]
    private GameObject bloodEffectPrefab;

    /// <summary>
    /// Kills by this bolt since its last Destroy, which resets it to zero.
    /// </summary>
    int killCount;

    /// <summary>
    /// Instance IDs of colliders this bolt has already pushed; OnTriggerEnter skips them.
    /// </summary>
    List<int> HurtList = new List<int>();
    BulletDamage bulletDamage = new BulletDamage();

    GameObjectPool destroyEffectPool;
    GameObjectPool bloodEffectPool;
    Tween m_tween;

    protected override void OnAwake()
    {
        destroyEffectPool = TSingleton<TrapManager>.Instance.GetPool(destroyEffectPrefab);
        bloodEffectPool = TSingleton<TrapManager>.Instance.GetPool(bloodEffectPrefab);
    }

    public override void Init()
    {
        base.Init();
        // A hit adds its survivor after Destroy has cleared the list, so a pooled bolt fired again
        // starts with an empty one.
        HurtList.Clear();
        m_tween = ValueTween.To(() => 0f, v =>
        {
            UpdateVelocity(v);
        }, trap.Info.Speed, 1, TweenMode.Parabola);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Contacts are ignored until OnTriggerExit from a Wall-tagged object sets isActive.
        if (!isActive) return;

        if (trap.IsTarget(other.gameObject, true))
        {
            if (HurtList.Contains(other.GetInstanceID()))
                return;

            IDamageable damageable = other.gameObject.GetComponent<IDamageable>();
            if (damageable == null) return;
        
            // Destroy runs before the damage is worked out, so even a killing hit ends the bolt.
            // The damage scales trap.Info.Damage by the TrapInfo_Crossbow percentage.
            Destroy();
            var damage = bulletDamage.PeopleDamage(trap.Info.Damage, GetTrapBulletDamagePercentage());

            // A true result counts as a kill on both the trap and the bolt, and skips knockback
            // and effects.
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
            // While m_isRotating is set, a wall does not end the bolt.
            if (!m_isRotating)
            {
                Destroy();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Wall"))
        {
            isActive = true;
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        isActive = false;
        HurtList.Clear();
        killCount = 0;
        bulletDamage.Clear();
        // Stopping the tween keeps it from driving the velocity of the recycled object.
        m_tween.Stop();
        TSingleton<TrapManager>.Instance.PlayEffect(destroyEffectPool, transform.position);
        
        ((CrossBowDoor)trap).DestroyDart(gameObject);//破坏并回收
    }
    
    private float GetTrapBulletDamagePercentage()
    {
        // Requires trap.Info to be a TrapInfo_Crossbow; any other type makes the as-cast null and
        // the next line throws.
        TrapInfo_Crossbow info = trap.Info as TrapInfo_Crossbow;
        return info.DamagePercentage;
    }
}
