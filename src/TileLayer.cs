/// <summary>
/// The two tile layers of an EditorTile; the values index its per-layer arrays.
/// </summary>
public enum TileLayer
{
    Base,
    Upper
}
