/// <summary>
/// Events answered by the terrain of a level, dispatched through EventManager.
/// </summary>
public enum TerrainEvent
{
    Position2GridIndex,
    VerifyGridIndex,
    GetValidIndex,
    GetRaycastGridPosition,
    CheckTrapPlacementValid,
    SetTileInfoByTrap,
    ShowTrapAttackArea,
    HideTrapAttackArea,
    ShowTrapPlaceableSign,
    HideTrapPlaceableSign,
    ShowTrapBox,
    HideTrapBox,
    ActiveMoveTile,
    GetAttribute
}
