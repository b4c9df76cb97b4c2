/// <summary>
/// Something that can be slowed down.
/// </summary>
public interface IDecelerate
{
    void Decelerate(float rate, float duration);
}
