/*
 * Maps a width × length array of Grid cells onto world space and tracks which tiles cover which
 * cells. Rows (index.x) run toward -z and columns (index.y) toward +x, with the map centred on the
 * origin; GridIndex2Position and Position2GridIndex convert between indices and positions.
 * Placing, moving, rotating and clearing tiles keeps three things in step: the Grid cells, the
 * per-tile occupancy arrays and the tile transforms. Footprints come from GetTileOccupancy, turned
 * by GetOccupancyByTransform. Editor placement is checked against the cells' tile types, while
 * runtime placement records each tile by origin cell and initialises its abilities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 地形
/// <para> 2维数组</para>
/// </summary>
public class Terrain
{
    public const string interactLayer = "Terrain";

    /// <summary>
    /// Besides the grid, this creates MapRoot with a box collider over the whole map on the
    /// interact layer, giving raycasts a surface to hit.
    /// </summary>
    public Terrain(int width, int length)
    {
        this.MapSize = (width, length);

        Grids = new Grid[width, length];

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < length; j++)
            {
                Grids[i, j] = new Grid();
            }
        }

        var center = Vector3.down * Grid.HalfSize;
        // The size is (length, 1, width) cells because columns run along x and rows along z.
        // Centring the one-cell-high box half a cell down puts its top face at y = 0.
        BoundingBox = new(center, new Vector3(length, 1, width) * Grid.Size);

        MapRoot = new GameObject("MapRoot").transform;
        var collider = MapRoot.gameObject.AddComponent<BoxCollider>();
        collider.center = BoundingBox.center;
        collider.size = BoundingBox.size;
        MapRoot.gameObject.layer = LayerMask.NameToLayer(interactLayer);


    }

    /// <summary>
    /// 地图根节点
    /// </summary>
    public Transform MapRoot { get; private set; }
    /// <summary>
    /// 地图的宽长大小
    /// </summary>
    public (int width, int length) MapSize { get; private set; }

    /// <summary>
    /// 网格数组
    /// </summary>
    public Grid[,] Grids { get; private set; }

    /// <summary>
    /// 碰撞盒子
    /// </summary>
    public Bounds BoundingBox { get; private set; }

    /// <summary>
    /// 左上格子的中心
    /// </summary>
    public Vector3 TopLeftGridPos => new Vector3(-MapSize.Item2 + 1, 0, MapSize.Item1 - 1) * Grid.HalfSize;

    /// <summary>
    /// 左上角顶点位置
    /// </summary>
    public Vector3 TopLeftCornerPos => new Vector3(-MapSize.Item2, 0, MapSize.Item1) * Grid.HalfSize;

    /// <summary>
    /// Null until the first Init, which uses it to tell building from refreshing. It maps an origin
    /// cell to the tiles placed there with isEditor false.
    /// </summary>
    private Dictionary<Vector2Int, List<_Tile>> tilesRecord;
    /// <summary>
    /// Holds every placed tile, in both modes, with the absolute cells it covers; Destroy, GetTiles
    /// and the move and clear methods work from it.
    /// </summary>
    private Dictionary<_Tile, Vector2Int[]> tileOccupancies = new Dictionary<_Tile, Vector2Int[]>();


    /// <summary>
    /// 初始化地图
    /// <para> 第一次就是构建地图，之后都是刷新地图</para>
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public int Init(params object[] args)
    {
        // args[0] must be a MapData and args[1] a bool; any other type fails at the cast.
        var mapData = (MapData)args[0];
        var isEditor = (bool)args[1];

        if (tilesRecord == null)
        {
            tilesRecord = new Dictionary<Vector2Int, List<_Tile>>();
            foreach (var (tileID, index, rotateRec) in mapData.tileInfos)
            {
                AddTileToMap(tileID, index, rotateRec, isEditor);
            }
        }
        else
        {
            // A refresh finds each listed tile by ID among those recorded at its index and
            // reapplies the stored rotation in place, then resets its abilities through tile.Init.
            // Editor builds record nothing in tilesRecord, so the indexer needs an earlier build
            // made with isEditor false.
            foreach (var (tileID, index, rotateRec) in mapData.tileInfos)
            {
                var list = tilesRecord[index];

                _Tile tile = null;

                foreach (var _tile in list)
                {
                    if (_tile.ID == tileID)
                    {
                        tile = _tile;
                        break;
                    }
                }

                if (tile == null)
                {
                    // Stops at the first tile it cannot find; tiles handled before it keep their
                    // refreshed state.
                    return -1;
                }

                MoveAndRotateTile(tile, index, rotateRec, isEditor);

                tile.Init();
            }
        }

        return 0;
    }


    /// <summary>
    /// 销毁地图
    /// </summary>
    /// <returns></returns>
    public int Destroy()
    {
        // Each tile's abilities unhook first; destroying MapRoot then removes the tile objects,
        // which are parented under it.
        foreach (var tile in tileOccupancies.Keys)
        {
            tile.Destroy();
        }
        UnityEngine.Object.Destroy(MapRoot.gameObject);
        return 0;
    }

    /// <summary>
    /// 向地图添加一个块
    /// <para> ----> 成功则返回true</para>
    /// </summary>
    /// <param name="tileID"></param>
    public bool AddTileToMap(int tileID, Vector2Int centerGridIndex, int rotateRec, bool isEditor)
    {
        // An off-map centre yields Vector3.negativeInfinity, and the tile is never fetched.
        var tilePos = GridIndex2Position(centerGridIndex, false);

        if (!tilePos.IsValid())
        {
            return false;
        }

        var tile = TSingleton<TileManager>.Instance.GetTile(tileID);

        if (tile == null)
        {
            return false;
        }

        // The rotation is applied before the footprint is read, because GetOccupancyByTransform
        // takes the turn from the transform. Each rotateRec step is 90 degrees about up, with the
        // same sign as in MoveAndRotateTile.
        tile.transform.Rotate(Vector3.up, -90 * rotateRec);

        tile.transform.position = tilePos;

        tile.transform.SetParent(MapRoot, true);

        tile.transform.name = string.Format("({0}, {1}) - {2}", centerGridIndex.x, centerGridIndex.y, tile.transform.name);

        tile.RotateRec = rotateRec;

        Vector2Int[] occupancies2Tile = GetOccupancyByTransform(tile.transform, GetTileOccupancy(tile.Info.Occupancy));


        // Only editor placement checks the cells, and a rejected tile's new object is destroyed.
        // Outside the editor the footprint is written without a check.
        if (isEditor && !VerifyPlacement(centerGridIndex, occupancies2Tile, gridTypes => Grid.VerifyPlacement(gridTypes, tile.Info.Type)))
        {
            UnityEngine.Object.Destroy(tile.gameObject);
            return false;
        }

        List<Vector2Int> occupancies = new List<Vector2Int>();

        foreach (var occupancy in occupancies2Tile)
        {
            var index = centerGridIndex + occupancy;
            occupancies.Add(index);
            Grids[index.x, index.y].SetTile(tile);
        }


        tileOccupancies.Add(tile, occupancies.ToArray());

        // Runtime placement stores the origin cell, which TA_GenEnemy compares with event cells,
        // and initialises the abilities; editor tiles are left without abilities.
        if (!isEditor)
        {

            if (!tilesRecord.ContainsKey(centerGridIndex))
            {
                tilesRecord.Add(centerGridIndex, new List<_Tile>());
            }
            tilesRecord[centerGridIndex].Add(tile);
            tile.OriginCenterGridIndex = centerGridIndex;

            tile.Init();
        }

        return true;
    }

    /// <summary>
    /// 清除地图上的块
    /// </summary>
    /// <param name="tile"></param>
    public bool ClearTileFromMap(_Tile tile)
    {
        if (!tileOccupancies.TryGetValue(tile, out var occupancies))
        {
            Debug.Log("can not find tile {0}", tile);
            return false;
        }

        // The tile is removed only if it is the upper tile in every cell it covers. This first
        // pass checks all cells before the second pass changes any, so a refusal leaves the grid
        // unchanged.
        foreach (var index in occupancies)
        {
            if (Grids[index.x, index.y].GetUpperTile() != tile)
            {
                return false;
            }
        }

        foreach (var index in occupancies)
        {
            Grids[index.x, index.y].RemoveTile(tile);
        }

        tileOccupancies.Remove(tile);

        if (tilesRecord != null && tilesRecord.TryGetValue(tile.OriginCenterGridIndex, out var recorded))
        {
            recorded.Remove(tile);
        }

        UnityEngine.Object.Destroy(tile.gameObject);

        return true;
    }


    /// <summary>
    /// 移动并且旋转一个方块
    /// </summary>
    /// <param name="tile"></param>
    /// <param name="newPosition"></param>
    /// <param name="newRotateRec"></param>
    /// <param name="isEditor"></param>
    /// <returns></returns>
    public bool MoveAndRotateTile(_Tile tile, Vector3 newPosition, int newRotateRec, bool isEditor)
    {
        // Converts the position to a cell without clamping; a position off the map returns false
        // and changes nothing.
        var newIndex = Position2GridIndex(newPosition, false);
        if (!newIndex.IsValid())
        {
            return false;
        }
        return MoveAndRotateTile(tile, newIndex, newRotateRec, isEditor);
    }

    /// <summary>
    /// 移动并且旋转一个方块
    /// </summary>
    /// <param name="tile"></param>
    /// <param name="newCenterIndex"></param>
    /// <param name="newRotateRec"></param>
    /// <param name="isEditor"></param>
    /// <returns></returns>
    public bool MoveAndRotateTile(_Tile tile, Vector2Int newCenterIndex, int newRotateRec, bool isEditor)
    {
        if (!tileOccupancies.ContainsKey(tile))
        {
            return false;
        }

        bool needUpdate = false;
        // The current cell is read back from the transform, not from OriginCenterGridIndex.
        var oldIndex = Position2GridIndex(tile.transform.position, false);
        // The rotation is applied as a delta: for example, RotateRec 1 to 3 gives dRotateRec 2, a
        // half turn.
        var dRotateRec = newRotateRec - tile.RotateRec;
        if (newCenterIndex != oldIndex || dRotateRec != 0)
        {
            needUpdate = true;
        }

        // If neither the cell nor the rotation changes, this returns true without touching the
        // grid.
        if (!needUpdate)
        {
            return true;
        }

        tile.transform.Rotate(Vector3.up, -90 * dRotateRec);

        // The tile leaves its old cells before validation, so its own presence does not block a
        // new footprint that overlaps the old one.
        foreach (var index in tileOccupancies[tile])
        {
            Grids[index.x, index.y].RemoveTile(tile);
        }

        var newOccupancies2Tile = GetOccupancyByTransform(tile.transform, GetTileOccupancy(tile.Info.Occupancy));

        if (isEditor && !VerifyPlacement(newCenterIndex, newOccupancies2Tile, (gridTypes) => { return Grid.VerifyPlacement(gridTypes, tile.Info.Type); }))
        {
            // A failed check undoes the rotation and puts the tile back in its old cells; its
            // position has not been changed yet.
            tile.transform.Rotate(Vector3.up, -90 * -dRotateRec);
            foreach (var index in tileOccupancies[tile])
            {
                Grids[index.x, index.y].SetTile(tile);
            }
            return false;
        }

        tile.transform.position = GridIndex2Position(newCenterIndex, false);

        // OriginCenterGridIndex and tilesRecord are not updated here, so they keep the cell where
        // the tile was first placed.
        tile.RotateRec = newRotateRec;

        var newOccupancies = new List<Vector2Int>();

        foreach (var occupancy in newOccupancies2Tile)
        {
            var index = newCenterIndex + occupancy;
            newOccupancies.Add(index);
            Grids[index.x, index.y].SetTile(tile);
        }

        tileOccupancies[tile] = newOccupancies.ToArray();

        return true;
    }

    /// <summary>
    /// 获取地图上模块
    /// </summary>
    /// <returns></returns>
    public _Tile[] GetTiles()
    {
        return tileOccupancies.Keys.ToArray();
    }

    /// <summary>
    /// Clamps each axis into the map; on a 4 × 6 map, (-1, 9) becomes (0, 5).
    /// </summary>
    public Vector2Int GetValidIndex(Vector2Int index)
    {
        index.x = Mathf.Clamp(index.x, 0, MapSize.Item1 - 1);
        index.y = Mathf.Clamp(index.y, 0, MapSize.Item2 - 1);
        return index;
    }


    /// <summary>
    /// Grid索引转Position
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public Vector3 GridIndex2Position(Vector2Int index, bool alwayValid = false)
    {
        // With alwayValid, an off-map index snaps to the nearest edge cell; otherwise the result
        // is Vector3.negativeInfinity.
        if (!VerifyGridIndex(index))
        {
            if (alwayValid)
            {
                index = GetValidIndex(index);
            }
            else
            {
                return Vector3.negativeInfinity;
            }
        }

        // Example for width 4 and length 6: TopLeftGridPos is (-2.5, 0, 1.5) cells, so index (1,
        // 2) lands at (-0.5, 0, 0.5) cells.
        return TopLeftGridPos + new Vector3(index.y, 0, -index.x) * Grid.Size;
    }

    /// <summary>
    /// 位置转索引
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public Vector2Int Position2GridIndex(Vector3 pos, bool alwayValid = false)
    {
        // Offsets are measured from the map's outer corner, so flooring gives the cell. Continuing
        // the example, (-0.5, 0, 0.5) minus the corner (-3, 0, 2) gives (2.5, 0, -1.5), so row
        // floor(1.5) = 1 and column floor(2.5) = 2. The y component is ignored.
        var p = pos - TopLeftCornerPos;

        Vector2Int index = new Vector2Int(Mathf.FloorToInt(-p.z / Grid.Size), Mathf.FloorToInt(p.x / Grid.Size));

        if (!VerifyGridIndex(index))
        {
            if (alwayValid)
            {
                index = GetValidIndex(index);
            }
            else
            {
                return Vector2IntExt.Null;
            }
        }

        return index;
    }

    public bool VerifyGridIndex(Vector2Int index)
    {
        return index.x >= 0 && index.x < MapSize.Item1 && index.y >= 0 && index.y < MapSize.Item2;
    }

    public Vector3 GetRaycastGridPosition(Ray ray)
    {
        // Only colliders on the interact layer count, such as MapRoot's box and the tiles'
        // interactable colliders; the hit point is then snapped to its cell's centre.
        if (!Physics.Raycast(ray, out var raycastHit, float.PositiveInfinity, 1 << LayerMask.NameToLayer(interactLayer)))
        {
            return Vector3.negativeInfinity;
        }
        return GridIndex2Position(Position2GridIndex(raycastHit.point, false), false);
    }

    /// <summary>
    /// Every footprint cell must lie on the map and pass validate on that cell's TileTypes; an
    /// empty footprint passes.
    /// </summary>
    public bool VerifyPlacement(Vector2Int center, Vector2Int[] occupancies, Func<_TileType, bool> validate)
    {
        foreach (var occupancy in occupancies)
        {
            var index = center + occupancy;
            if (!VerifyGridIndex(index) || !validate(Grids[index.x, index.y].TileTypes))
            {
                return false;
            }
        }
        return true;
    }

    public static Vector2Int[] GetTileOccupancy(Vector2Int occupancy)
    {
        // Offsets count down from half the size (integer division), so odd sizes are centred on
        // the tile. Example (3, 2): start is (1, 1), and the offsets are (1,1), (1,0), (0,1),
        // (0,0), (-1,1), (-1,0). A 1 × 1 tile covers only (0, 0).
        var start = new Vector2Int(occupancy.x / 2, occupancy.y / 2);

        List<Vector2Int> list = new List<Vector2Int>();

        for (int i = 0; i < occupancy.x; i++)
        {
            for (int j = 0; j < occupancy.y; j++)
            {
                list.Add(start - new Vector2Int(i, j));
            }
        }
        return list.ToArray();
    }

    public static Vector2Int[] GetOccupancyByTransform(Transform obj, Vector2Int[] occupancies)
    {
        var finalOccupancies = new List<Vector2Int>();
        foreach (var occupancy in occupancies)
        {
            // Each offset is read as an x/z direction and turned by the object's world rotation.
            // It is then mapped to grid axes as row = -z and column = x, matching
            // GridIndex2Position, so with no rotation (1, 0) becomes (0, 1). Rounding removes the
            // float error left by the turn.
            var newPos = obj.TransformDirection(new Vector3(occupancy.x, 0, occupancy.y));
            finalOccupancies.Add(new Vector2Int(-Mathf.RoundToInt(newPos.z), Mathf.RoundToInt(newPos.x)));
        }
        return finalOccupancies.ToArray();
    }


    public static Transform GenColliderObject(string name, string tag, string layer, Vector3 position, Vector3 localScale, Transform parent, bool worldPositionStays)
    {
        // Position and scale are set before parenting; with worldPositionStays false, they then
        // act as local values under parent.
        var obj = new GameObject(name)
        {
            transform =
            {
                position = position,
                localScale = localScale,
            }
        };
        obj.transform.SetParent(parent, worldPositionStays);
        obj.tag = tag;
        obj.layer = LayerMask.NameToLayer(layer);
        obj.AddComponent<BoxCollider>();
        return obj.transform;
    }

    public override string ToString()
    {
        string text = "";
        // Writes one text row per first-index row, with cells separated by tabs.
        for (int i = 0; i <= Grids.GetUpperBound(0); i++)
        {
            for (int j = 0; j <= Grids.GetUpperBound(1); j++)
            {
                text += Grids[i, j] + "\t";
            }
            text += "\n";
        }
        return text;
    }

}
