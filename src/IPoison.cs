/// <summary>
/// Something that can be poisoned.
/// </summary>
public interface IPoison
{
    void Poison(float buffDamage, float buffDeceleration, float buffTime, TrapBase trap = null);
}
