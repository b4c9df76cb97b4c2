/// <summary>
/// The four layers of a _TileType value; layer n holds bits n*8 to n*8+7, and Invalid marks a type
/// with no bit in any layer.
/// </summary>
public enum _TileLayerType
{
    Invalid = -1,
    Layer1 = 0,
    Layer2 = 1,
    Layer3 = 2,
    Layer4 = 3
}
