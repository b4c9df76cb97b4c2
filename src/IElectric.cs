/// <summary>
/// Something electricity can shock.
/// </summary>
public interface IElectric
{
    void Electric(float duration, float stunDuration, float probability);
}
