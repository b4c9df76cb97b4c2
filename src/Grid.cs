/*
 * Models one map cell holding up to four tiles, one per layer, with TileTypes mirroring the type
 * in each layer. SetTile and RemoveTile pick the slot from the tile type's layer. VerifyPlacement
 * checks stacking rules on type sets alone, and MaxWeight gives the cell's cost from its tiles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Grid
{
    public static float Size => 1;
    public static float HalfSize => Size / 2;

    public _TileType TileTypes { get; private set; }
    _Tile[] tiles = new _Tile[4];

    public float MaxWeight
    {
        get
        {
            var max = 0f;
            var flag = false;
            foreach (var tile in tiles)
            {
                if (tile == null) continue;
                // A weight of -1 counts as infinite, and an empty cell also yields infinity; e.g.
                // weights 1 and 3 give 3, while weights 1 and -1 give infinity.
                var weight = tile.Info.Weight == -1 ? float.PositiveInfinity : tile.Info.Weight;
                if (weight > max) max = weight;
                flag = true;
            }
            return flag ? max : float.PositiveInfinity;
        }
    }


    public bool SetTile(_Tile tile)
    {
        var layer = tile.Type.GetLayer();
        if (layer == -1)
            return false;
        
        // Any tile already in this layer is replaced without a check.
        tiles[layer] = tile;
        TileTypes = TileTypes.SetType(tile.Type);
        return true;
    }

    public _Tile GetUpperTile()
    {
        for (int i = tiles.Length - 1; i >= 0; i--)
        {
            if (tiles[i] != null)
                return tiles[i];
        }
        return null;
    }

    public bool RemoveTile(_Tile tile)
    {
        var layer = tile.Type.GetLayer();
        if (layer == -1)
        {
            Debug.LogFormat("remove tile fail. type = {0}", tile.Type);
            return false;
        }
        // Only the type is used to find the slot; whatever tile sits there is cleared.
        tiles[layer] = null;
        TileTypes = TileTypes.ClearTypeInLayer(layer);
        return true;
    }

    public static bool VerifyPlacement(_TileType currTypes, _TileType newType)
    {
        var layer = newType.GetLayer();

        if (currTypes.GetTypeInLayer(layer) != 0) return false;

        // The bottom layer needs nothing underneath once it is free.
        if (layer == 0) return true;

        var wantedType = _TileType.Null;
        switch (newType)
        {
            case _TileType.NormalWall 
                or _TileType.DecorativeWall
                or _TileType.StartPoint 
                or _TileType.GoalPoint 
                or _TileType.Track:
                wantedType = _TileType.Road;
                break;
            case _TileType.MoveWall:
                wantedType = _TileType.Track;
                break;
            default:
                wantedType = _TileType.Null;
                break;
        }
        // Walls, start, goal and track need Road directly below, a moving wall needs Track, and
        // any other type needs _TileType.Null below.
        return currTypes.GetTypeInLayer(layer - 1) == wantedType;
    }

    public override string ToString()
    {
        List<int> types = new();
        for (int i = 0; i < tiles.Length; i++)
        {
            var iType = TileTypes.GetTypeInLayer(i);
            if (iType != 0)
                types.Add((int)iType);
        }
        // A cell with no types prints as "0"; otherwise the non-zero layer types are joined, e.g.
        // "1|3".
        if (types.Count == 0)
            types.Add(0);
        return string.Join("|", types);
    }
}
