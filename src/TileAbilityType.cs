using System;

/// <summary>
/// Abilities of a tile, one bit each. _Tile.Init creates the class named "TA_" plus the flag name
/// for every bit set, lowest bit first.
/// </summary>
[Flags]
public enum TileAbilityType
{
    CanCreateTrap = 1 << 0,
    GenEnemy = 1 << 1,
    GenInteractableCollider = 1 << 2,
    GenWallCollider = 1 << 3
}
