/// <summary>
/// Something that can be addled.
/// </summary>
public interface IAddled
{
    void Addled();
}
