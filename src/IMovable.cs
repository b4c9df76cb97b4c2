/// <summary>
/// Something wind moves.
/// </summary>
public interface IMovable
{
    void Move(TriggerState triggerState, Wind wind);
}
