/// <summary>
/// A material that cold can freeze.
/// </summary>
public interface IFrozen
{
    bool IsFrozen { get; }

    void Frozen();

    void Melt();
}
