/*
 * Uses the base track-wall behaviour unchanged, with no overrides.
 */
using UnityEngine;

public class NormalMoveWall : MoveWallBase
{
}
