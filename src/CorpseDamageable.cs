/*
 * Gives a corpse 40 hit points of its own; when they run out it plays a death sound, turns off its
 * solid colliders and moves to the Default layer.
 */
using UnityEngine;

public class CorpseDamageable : MonoBehaviour, IDamageable
{
    [SerializeField]
    private Corpse corpse;
    public float CurrHP { get; set; }

    private void Start()
    {
        CurrHP = 40;
    }

    /// <summary>
    /// Always returns false, and after the first drop to zero further hits do nothing; trigger
    /// colliders stay enabled.
    /// </summary>
    public bool GetDamage(float damage, TrapBase trap)
    {
        if (CurrHP <= 0)
        {
            return false;
        }

        CurrHP -= damage;
        if (CurrHP <= 0)
        {
            TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.KidDeath, false, 1f);
            foreach (var collider in GetComponents<Collider>())
            {
                if (!collider.isTrigger)
                {
                    collider.enabled = false;
                }
            }

            gameObject.layer = LayerMask.NameToLayer("Default");
        }
        return false;
    }
    
}
