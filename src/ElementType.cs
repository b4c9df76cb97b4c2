/// <summary>
/// Chemical elements; ChemicalSystem maps each to the element class of the same name.
/// </summary>
public enum ElementType
{
    Empty,
    Fire,
    Water,
    Electricity,
    Ice,
    Poison,
    Wind
}
