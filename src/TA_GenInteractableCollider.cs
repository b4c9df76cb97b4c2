/*
 * Gives a tile a box collider on Terrain's interact layer, which GetRaycastGridPosition's ray can
 * hit; tiles whose type lies in Layer1 get none.
 */
using System.Collections.Generic;
using UnityEngine;

public class TA_GenInteractableCollider : ATileAbility
{
    public TA_GenInteractableCollider(_Tile tile) : base(tile)
    {

    }

    public override void Init(Dictionary<string, string> args)
    {
        if (tile.Type.GetLayer() == (int)_TileLayerType.Layer1)
        {
            return;
        }
        // The child starts at the tile's origin with unit scale and is then raised by half a grid
        // cell.
        Terrain.GenColliderObject("InteractableCollider", "Untagged", Terrain.interactLayer, Vector3.zero, Vector3.one, tile.transform, false).Translate(Vector3.up * Grid.HalfSize);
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
