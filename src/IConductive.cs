/// <summary>
/// Something electricity passes through.
/// </summary>
public interface IConductive
{
    void Conduct(Electricity electricity);
}
