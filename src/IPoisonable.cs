/// <summary>
/// Something poison can affect.
/// </summary>
public interface IPoisonable
{
    void GetPoison(Poison poison);
}
