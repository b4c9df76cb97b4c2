/// <summary>
/// Materials; ChemicalSystem maps each to the material class of the same name.
/// </summary>
public enum MaterialType
{
    Wood,
    Metal,
    Biological
}
