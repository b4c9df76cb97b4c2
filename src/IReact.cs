using RealScene;

/// <summary>
/// An element that acts on another chemical element it touches.
/// </summary>
public interface IReact
{
    void React(TriggerState triggerState, ChemicalElementBase element);
}
