/// <summary>
/// Something that can be set on fire.
/// </summary>
public interface IBurn
{
    void Burn(float damage, float duration, TrapBase trap = null);
}
