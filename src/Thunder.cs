/*
 * Flies a thunder projectile to a target and explodes it on terrain. Init resets and activates the
 * object, then tweens it toward the target at the given speed with its up axis pointing opposite
 * its travel direction. The first Terrain-layer trigger contact stops the flight, scales the
 * damage trigger to the range, hides the visual, plays effect 1018 and schedules Clear after 0.1
 * seconds. During that window, trigger entries by objects the parent trap accepts as targets take
 * damage.
 */
using EasyTweener;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Thunder : MonoBehaviour
{
    private bool m_isActive = false;
    private TrapBase m_parent = null;
    private float m_duration;
    private float m_damage;
    private Vector3 m_targetPos = Vector3.zero;
    private Tween m_translateTween;
    private Transform m_damageTrigger;
    private bool m_isDamage = false;
    private float m_range;

    private GameObject m_thunder;
    private Collider m_collider;
    private void Awake()
    {
        m_thunder = transform.Find("Thunder").gameObject;
        m_damageTrigger = transform.Find("DamageTrigger");
        m_collider = GetComponent<Collider>();
    }

    public void Init(TrapBase parent, Vector3 target, float speed, float damage, float range)
    {
        // Clear stops any earlier flight first, so a thunder reused mid-flight starts fresh.
        Clear();
        gameObject.SetActive(true);
        m_isActive = true;
        m_parent = parent;
        m_damage = damage;
        m_targetPos = target;
        m_range = range;
        // The flight time comes from distance over speed: a distance of 20 at speed 10 gives 2
        // seconds.
        m_duration = (transform.position - target).magnitude / speed;
        m_damageTrigger.gameObject.SetActive(false);
        m_thunder.gameObject.SetActive(true);
        m_collider.enabled = true;
        m_translateTween = transform.DoTranslate(target, m_duration);
        Vector3 offset = target - transform.position;
        // The up axis points opposite the direction of travel.
        transform.up = -offset;
    }

    private void Clear()
    {
        // Clear does nothing when the thunder is already inactive.
        if (!m_isActive)
        {
            return;
        }
        if (m_translateTween != null)
        {
            m_translateTween.Stop();
        }
        m_damageTrigger.gameObject.SetActive(false);
        // The visual is re-enabled for the next use, while the object as a whole is deactivated.
        m_thunder.gameObject.SetActive(true);
        gameObject.SetActive(false);
        m_isDamage = false;
        m_isActive = false;
    }

    private void explode()
    {
        if (m_translateTween != null)
        {
            m_translateTween.Stop();
        }
        m_collider.enabled = false;

        // The range is used as a uniform scale, so range 3 gives (3,3,3).
        m_damageTrigger.localScale = m_range * Vector3.one;
        m_damageTrigger.gameObject.SetActive(true);
        m_thunder.SetActive(false);

        // The damage window stays open for 0.1 seconds, after which Clear deactivates everything.
        TimeManager.Instance.AddTimer(0.1f, (_) => Clear(), 1);
        TSceneSingleton<EffectManager>.Instance.Play(1018, transform.position, Vector3.one * m_range);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!m_isActive)
        {
            return;
        }

        // Before the explosion only Terrain contact matters; after it, entries are treated as
        // damage candidates.
        if (!m_isDamage)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer("Terrain"))
            {
                m_isDamage = true;
                explode();
            }
        }
        else
        {
            if (!m_parent.IsTarget(other.gameObject, true))
            {
                return;
            }

            IDamageable damageable = other.gameObject.GetComponent<IDamageable>();
            if (damageable == null)
            {
                return;
            }
            // There is no record of objects already hit, so damage is applied on each trigger
            // entry.
            damageable.GetDamage(m_damage, m_parent);
        }
    }
}
