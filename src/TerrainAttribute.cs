/// <summary>
/// Terrain values read through GlobalInfos.Get, which TerrainEvent.GetAttribute answers.
/// </summary>
public enum TerrainAttribute
{
    Tiles,
    TerrainTiles,
    Size,
    HalfSize,
    BoundingBox,
    BornPoints,
    EndPoints,
    VirtualWallList,
    VirtualWallObsWeight,
    TerrainRoot
}
