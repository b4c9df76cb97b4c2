/// <summary>
/// A scene object that reacts to a click.
/// </summary>
public interface IClickable
{
    void Click();
}
