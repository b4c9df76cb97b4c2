/// <summary>
/// Tile kinds of the old terrain editor. TileLoader walks the values of TileType cast to TileMode,
/// so Road and Water share TileType's values 0 and 1; each name is also a Resources folder and a
/// button name.
/// </summary>
public enum TileMode
{
    Road,
    Water,
    Box,
    MoveWall
}
