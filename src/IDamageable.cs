/// <summary>
/// Something traps can damage.
/// </summary>
public interface IDamageable
{
    /// <summary>
    /// Applies damage from a trap (null when no trap caused it); true when this hit killed the
    /// target.
    /// </summary>
    bool GetDamage(float damage, TrapBase trap);
}
