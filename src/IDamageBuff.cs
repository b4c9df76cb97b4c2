/// <summary>
/// A buff that changes damage taken.
/// </summary>
public interface IDamageBuff : IBuff
{
    /// <summary>
    /// Returns the damage left after the buff.
    /// </summary>
    float OnDamage(float damage);
}
