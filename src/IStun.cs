/// <summary>
/// Something that can be stunned.
/// </summary>
public interface IStun
{
    void Stun(float duration);
}
