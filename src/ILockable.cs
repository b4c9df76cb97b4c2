/// <summary>
/// Something that can be locked in place.
/// </summary>
public interface ILockable
{
    bool Locked(float duration);

    void Unlocked();
}
