using UnityEngine;

/// <summary>
/// Damage of one projectile that passes through several people: the first person hit takes the
/// base damage and each one after takes percentage of the hit before, so base 10 with 0.5 gives
/// 10, 5, 2.5. Clear starts the count again for the next flight.
/// </summary>
public class BulletDamage
{
    /// <summary>
    /// People hit since the last Clear.
    /// </summary>
    private int m_hitCount;

    /// <summary>
    /// The damage for the next person hit, which also counts that hit. percentage is a fraction:
    /// 1 keeps the full damage for everyone, 0 leaves only the first hit.
    /// </summary>
    public float PeopleDamage(float baseDamage, float percentage)
    {
        float damage = baseDamage * Mathf.Pow(percentage, m_hitCount);
        m_hitCount++;
        return damage;
    }

    public void Clear()
    {
        m_hitCount = 0;
    }
}
