/*
 * Adds a tall child box collider, tagged and layered as Wall, to each tile whose type is not in
 * Layer1.
 */
using System.Collections.Generic;
using UnityEngine;

public class TA_GenWallCollider : ATileAbility
{
    public TA_GenWallCollider(_Tile tile) : base(tile)
    {

    }

    public override void Init(Dictionary<string, string> args)
    {
        if (tile.Type.GetLayer() == (int)_TileLayerType.Layer1)
        {
            return;
        }
        var collider = Terrain.GenColliderObject("Wall", "Wall", "Wall", Vector3.zero, Vector3.one, tile.transform, false).gameObject.GetComponent<BoxCollider>();
        // Height is counted in grid cells: the box is 1 × 100 × 1 cells with its centre 50 cells
        // up, so in the tile's local space it runs from the tile's base to 100 cells above it.
        var height = 100f;
        collider.size = new Vector3(1, height, 1) * Grid.Size;
        collider.center = Vector3.up * height / 2 * Grid.Size;
    }

    public override void Refresh()
    {

    }

    public override void Reset()
    {

    }

    public override void Destroy()
    {

    }
}
