/// <summary>
/// A material that fire can set burning.
/// </summary>
public interface ICombustible
{
    bool IsBurned { get; }

    void Burn(Fire fire);

    void Extinguish();
}
