/*
 * Tracks which of a rotatable tile's four walls holds something that keeps the tile from turning,
 * translating world-facing wall indices into the tile's own frame.
 */
using UnityEngine;

public class MoveTile
{
    public Transform tile;
    public MoveWallBase MoveWallComponent;
    //是否有挂件不允许转动



    //从朝前的墙开始顺时针
    private bool[] isHold_Wall = new bool[4];

    /// <summary>
    /// The index counts clockwise from world forward. Subtracting the tile's yaw in quarter turns
    /// gives the local slot, so a tile turned 90° clockwise maps world index 1 to slot 0. Inputs
    /// from 0 to 3 are expected.
    /// </summary>
    public bool IsHold_Wall(int index)
    {
        int a = Mathf.FloorToInt(Mathf.RoundToInt(Vector3.SignedAngle(Vector3.forward, tile.forward, Vector3.up)) / 90);
        index -= a;
        if (index < 0)
        {
            index = 4 + index;
        }
        else if (index > 3)
        {
            index -= 4;
        }

        return isHold_Wall[index];
    }
    public void SetIsHold_Wall(int index, bool b)
    {
        int a = Mathf.FloorToInt(Mathf.RoundToInt(Vector3.SignedAngle(Vector3.forward, tile.forward, Vector3.up)) / 90);
        index -= a;
        if (index < 0)
        {
            index = 4 + index;
        }
        else if (index > 3)
        {
            index -= 4;
        }
        isHold_Wall[index] = b;
    }
}
