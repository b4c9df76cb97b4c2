/// <summary>
/// Abstract base of the three hooks that each terrain editing tool overrides.
/// </summary>
public abstract class EditToolBase
{
    public abstract void Use();

    public abstract void Update();

    public abstract void EndUse();
}
