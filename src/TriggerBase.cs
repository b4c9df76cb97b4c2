using UnityEngine;

/// <summary>
/// A trap's trigger volume: the trigger messages of the collider on this object go to the TrapBase
/// above it, as damage contacts when isDamageTrigger is set and as trigger contacts otherwise.
/// Only objects the trap targets (TrapBase.IsTarget) are passed on; the trap prunes by itself those
/// that are destroyed or change layer while inside.
/// </summary>
public abstract class TriggerBase : MonoBehaviour
{
    /// <summary>
    /// Damage contacts go to OnTrapDamage and OnTrapDamageExit, trigger contacts to OnTrapTrigger
    /// and OnTrapTriggerExit.
    /// </summary>
    public bool isDamageTrigger;

    protected TrapBase trapBase;

    protected virtual void Awake()
    {
        trapBase = GetComponentInParent<TrapBase>();
    }

    private void OnTriggerEnter(Collider other)
    {
        Contact(other.gameObject, true);
    }

    /// <summary>
    /// The trap drops its collected targets every fixed step, so a stay passes the object on again
    /// (as not entering).
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        Contact(other.gameObject, false);
    }

    private void OnTriggerExit(Collider other)
    {
        if (!trapBase.IsTarget(other.gameObject, isDamageTrigger))
        {
            return;
        }

        if (isDamageTrigger)
        {
            trapBase.OnTrapDamageExit(other.gameObject, gameObject);
        }
        else
        {
            trapBase.OnTrapTriggerExit(other.gameObject, gameObject);
        }
    }

    private void Contact(GameObject other, bool isEnter)
    {
        if (!trapBase.IsTarget(other, isDamageTrigger))
        {
            return;
        }

        if (isDamageTrigger)
        {
            trapBase.OnTrapDamage(other, gameObject, isEnter);
        }
        else
        {
            trapBase.OnTrapTrigger(other, gameObject, isEnter);
        }
    }
}
