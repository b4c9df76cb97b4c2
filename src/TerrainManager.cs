using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

/// <summary>
/// The terrain of the level being played. Init builds it from the level's two map files: the map
/// (MapDataParser: the gameplay Tile of every cell, the end point and the virtual walls) and the
/// terrain data (TerrainDataParser: the tile objects, EditorTile[,]). Until Clear it answers every
/// TerrainEvent, the TerrainAttribute values through TerrainEvent.GetAttribute included, and it
/// drives the moving walls. Cell (row, column) covers world x from the column and world -z from the
/// row, from the top left corner of the map at the world origin, as in the old editor, so the trap
/// test bench plays on the cells the editor shows; the ground surface is at y 0.
/// </summary>
public class TerrainManager : TSceneSingleton<TerrainManager>
{
    /// <summary>
    /// Cached prefabs of the signs (loaded with the labels "AttackArea", "CreateBox" and
    /// "TerrainSign") and of the born point marker (label "Gaming").
    /// </summary>
    private const string AttackAreaKey = "AttackArea";
    private const string TrapBoxKey = "CreateBox";
    private const string PlaceableSignKey = "TerrainSign/PlaceableSign.prefab";
    private const string BornPointKey = "Prefabs/BornPoint.prefab";
    /// <summary>
    /// The materials of the trap box where the trap can and can't be placed (label "CreateBox").
    /// </summary>
    private const string ValidBoxMaterialKey = "Materials/TrapBox_Valid.mat";
    private const string InvalidBoxMaterialKey = "Materials/TrapBox_Invalid.mat";

    private Transform root;
    private Tile[,] tiles;
    private EditorTile[,] terrainTiles;
    private List<Vector2Int> bornPoints = new List<Vector2Int>();
    private List<Vector2Int> endPoints = new List<Vector2Int>();
    private float virtualWallObsWeight;
    private List<MoveWallBase> moveWalls = new List<MoveWallBase>();
    private bool isMoveTileActive;
    /// <summary>
    /// Wall faces that carry a wall trap: the wall cell and the side (Tile's wall direction index).
    /// </summary>
    private HashSet<(Vector2Int, int)> heldWallSides = new HashSet<(Vector2Int, int)>();

    private GameObjectPool attackAreaPool;
    private GameObjectPool trapBoxPool;
    private GameObjectPool placeableSignPool;
    private Material validBoxMaterial;
    private Material invalidBoxMaterial;
    private List<GameObject> attackAreas = new List<GameObject>();
    private List<GameObject> trapBoxes = new List<GameObject>();
    private List<GameObject> placeableSigns = new List<GameObject>();

    private (Enum, Delegate)[] listeners;

    private int Rows => tiles.GetLength(0);
    private int Columns => tiles.GetLength(1);

    /// <summary>
    /// Builds the terrain of the map at mapPath: a level's LevelMapPath, or the editor's temporary
    /// map (TerrainEditManager.TempDataPath + "MapTemp"), whose terrain data is the temporary one
    /// too and whose tiles the editor already shows. A level with scene resources has its art in
    /// the scene, so only the tile objects the logic needs are made.
    /// </summary>
    public void Init(string mapPath)
    {
        LevelInfo levelInfo = null;
        foreach (LevelInfo info in TSingleton<CfgManager>.Instance.GetTable<LevelInfoTable>())
        {
            if (info.LevelMapPath == mapPath)
            {
                levelInfo = info;
                break;
            }
        }
        // The terrain data is found by level ID; -1 is the editor's temporary data.
        int level = levelInfo == null ? -1 : levelInfo.ID;

        if (!TSingleton<MapDataParser>.Instance.Parse(mapPath))
        {
            return;
        }
        tiles = TSingleton<MapDataParser>.Instance.Tiles;

        root = new GameObject("TerrainRoot").transform;
        bool isGenerateTerrain = levelInfo != null && !levelInfo.hasSceneResources;
        // The parser's lists of moving and damaging tiles add up over parses (the editor's too).
        TSingleton<TerrainDataParser>.Instance.Clear();
        if (!TSingleton<TerrainDataParser>.Instance.Parse(root.gameObject, level, isGenerateTerrain))
        {
            Debug.LogErrorFormat("[{0}]: Can not find the terrain data of level {1}.", GetType(), level);
            Clear();
            return;
        }
        TSingleton<TerrainDataParser>.Instance.ParsePosInfo();
        terrainTiles = TSingleton<TerrainDataParser>.Instance.Tiles;

        InitTiles();

        bornPoints = new List<Vector2Int>();
        foreach (EnemyGeneratorInfo info in TSingleton<CfgManager>.Instance.GetTable<EnemyGeneratorInfoTable>())
        {
            if (info.ID != level)
            {
                continue;
            }
            foreach (var set in info.BornPoint)
            {
                foreach (var point in set)
                {
                    if (!bornPoints.Contains(point))
                    {
                        bornPoints.Add(point);
                    }
                }
            }
        }
        endPoints = new List<Vector2Int>();
        if (TSingleton<MapDataParser>.Instance.EndPoint.IsValid())
        {
            endPoints.Add(TSingleton<MapDataParser>.Instance.EndPoint);
        }

        attackAreaPool = new GameObjectPool(TSingleton<AssetsManager>.Instance.GetAssetFromCache<GameObject>(AttackAreaKey), 0, root);
        trapBoxPool = new GameObjectPool(TSingleton<AssetsManager>.Instance.GetAssetFromCache<GameObject>(TrapBoxKey), 0, root);
        placeableSignPool = new GameObjectPool(TSingleton<AssetsManager>.Instance.GetAssetFromCache<GameObject>(PlaceableSignKey), 0, root);
        validBoxMaterial = TSingleton<AssetsManager>.Instance.GetAssetFromCache<Material>(ValidBoxMaterialKey);
        invalidBoxMaterial = TSingleton<AssetsManager>.Instance.GetAssetFromCache<Material>(InvalidBoxMaterialKey);

        listeners = new (Enum, Delegate)[]
        {
            (TerrainEvent.Position2GridIndex, new Func<Vector3, bool, Vector2Int>(Position2GridIndex)),
            (TerrainEvent.VerifyGridIndex, new Func<Vector2Int, bool>(VerifyGridIndex)),
            (TerrainEvent.GetValidIndex, new Func<Vector2Int, Vector2Int>(GetValidIndex)),
            (TerrainEvent.GetRaycastGridPosition, new Func<Ray, bool, Vector3>(GetRaycastGridPosition)),
            (TerrainEvent.CheckTrapPlacementValid, new Func<Transform, Vector2Int[], TrapType, bool>(CheckTrapPlacementValid)),
            (TerrainEvent.SetTileInfoByTrap, new Func<Transform, Vector2Int[], TrapType, bool, Vector2Int[]>(SetTileInfoByTrap)),
            (TerrainEvent.ShowTrapAttackArea, new Func<Vector3, Vector3, int, bool, bool>(ShowTrapAttackArea)),
            (TerrainEvent.HideTrapAttackArea, new Action(HideTrapAttackArea)),
            (TerrainEvent.ShowTrapPlaceableSign, new Action<TrapType>(ShowTrapPlaceableSign)),
            (TerrainEvent.HideTrapPlaceableSign, new Action(HideTrapPlaceableSign)),
            (TerrainEvent.ShowTrapBox, new Action<Transform, Vector2Int[], bool>(ShowTrapBox)),
            (TerrainEvent.HideTrapBox, new Action(HideTrapBox)),
            (TerrainEvent.ActiveMoveTile, new Action<bool>(ActiveMoveTile)),
            (TerrainEvent.GetAttribute, new Func<Enum, object>(GetAttribute)),
        };
        TSingleton<EventManager>.Instance.AddEventListenerGroup(listeners);

        // The walls find their cells through the events above; every wall is placed before any
        // links to the next one on its track.
        foreach (GameObject go in TSingleton<TerrainDataParser>.Instance.MoveTileList)
        {
            MoveWallBase wall = go.GetComponent<MoveWallBase>();
            if (wall != null)
            {
                wall.Init();
                moveWalls.Add(wall);
            }
        }
        foreach (MoveWallBase wall in moveWalls)
        {
            wall.Link();
        }
        isMoveTileActive = true;
    }

    /// <summary>
    /// Completes each cell's Tile from the terrain data: its position, track, obstacle weight and
    /// damage, the damaging tiles and the weight of the virtual walls.
    /// </summary>
    private void InitTiles()
    {
        TileInfoTable tileInfos = TSingleton<CfgManager>.Instance.GetTable<TileInfoTable>();
        for (int i = 0; i < Rows; i++)
        {
            for (int j = 0; j < Columns; j++)
            {
                Tile tile = tiles[i, j];
                tile.TilePosition = GridIndex2Position(new Vector2Int(i, j)) + Vector3.down * Grid.HalfSize;

                TileInfo baseInfo = GetTileInfo(i, j, TileLayer.Base);
                TileInfo upperInfo = GetTileInfo(i, j, TileLayer.Upper);
                if (baseInfo != null)
                {
                    tile.IsTrack = baseInfo.IsMoveTrack != 0;
                }
                // A solid tile on top decides the weight; a virtual one is weighed by the agents.
                tile.ObstacleWeight = upperInfo != null && !upperInfo.IsVirtual ? upperInfo.ObstacleWeight
                    : baseInfo != null ? baseInfo.ObstacleWeight : -1;
            }
        }

        foreach (Vector2Int pos in TSingleton<TerrainDataParser>.Instance.DamageTileList)
        {
            EditorTile editorTile = terrainTiles[pos.x, pos.y];
            // Moving walls deal their own damage when they hit.
            foreach (GameObject go in new[] { editorTile.BaseTile, editorTile.UpperTile })
            {
                if (go == null)
                {
                    continue;
                }
                float damage = tileInfos.GetRecord(go.name).hasDamage;
                if (damage > 0)
                {
                    tiles[pos.x, pos.y].Damage = damage;
                    go.AddComponent<DamageTile>().Damage = damage;
                }
            }
        }

        virtualWallObsWeight = 0;
        foreach (Vector2Int pos in TSingleton<MapDataParser>.Instance.RandomWallList)
        {
            TileInfo upperInfo = GetTileInfo(pos.x, pos.y, TileLayer.Upper);
            if (upperInfo != null)
            {
                virtualWallObsWeight = upperInfo.ObstacleWeight;
                break;
            }
        }
    }

    /// <summary>
    /// The record of the tile in that layer of the cell, its own or the one of the tile covering
    /// it; null when the layer is empty.
    /// </summary>
    private TileInfo GetTileInfo(int row, int column, TileLayer layer)
    {
        EditorTile editorTile = terrainTiles[row, column];
        GameObject go = layer == TileLayer.Base ? editorTile.BaseTile : editorTile.UpperTile;
        Vector2Int owner = editorTile.ParentPos[(int)layer];
        if (go == null && owner != Vector2IntExt.Null)
        {
            go = layer == TileLayer.Base ? terrainTiles[owner.x, owner.y].BaseTile : terrainTiles[owner.x, owner.y].UpperTile;
        }
        return go == null ? null : TSingleton<CfgManager>.Instance.GetTable<TileInfoTable>().GetRecord(go.name);
    }

    /// <summary>
    /// Takes the terrain down: its listeners, its objects (tiles, signs, born points and what was
    /// parented to the root) and the parsers' lists. Safe to call when nothing is built.
    /// </summary>
    public void Clear()
    {
        if (listeners != null)
        {
            TSingleton<EventManager>.Instance.RemoveEventListenerGroup(listeners);
            listeners = null;
        }
        // Nothing was built before a map was parsed; the root may already be gone with the scene.
        if (tiles != null)
        {
            if (root != null)
            {
                Destroy(root.gameObject);
            }
            TSingleton<TerrainDataParser>.Instance.Clear();
            TSingleton<MapDataParser>.Instance.Clear();
        }
        root = null;
        tiles = null;
        terrainTiles = null;
        moveWalls.Clear();
        isMoveTileActive = false;
        heldWallSides.Clear();
        attackAreas.Clear();
        trapBoxes.Clear();
        placeableSigns.Clear();
        bornPoints = new List<Vector2Int>();
        endPoints = new List<Vector2Int>();
    }

    /// <summary>
    /// A terrain leaving with its scene takes its listeners with it.
    /// </summary>
    private void OnDestroy()
    {
        Clear();
    }

    private void Update()
    {
        if (!isMoveTileActive)
        {
            return;
        }
        foreach (MoveWallBase wall in moveWalls)
        {
            wall.Tick();
        }
    }

    /// <summary>
    /// The centre of the cell on the ground surface.
    /// </summary>
    public Vector3 GridIndex2Position(Vector2Int index)
    {
        return root.position + new Vector3(index.y + 0.5f, 0, -(index.x + 0.5f)) * Grid.Size;
    }

    /// <summary>
    /// The graph of the cells for PathfindingGraphManager: each cell's centre and the cost of
    /// stepping onto it, infinite for anything but road.
    /// </summary>
    public Graph GetPathfindingGraph()
    {
        Graph graph = new Graph(new Vector2Int(Rows, Columns));
        for (int i = 0; i < Rows; i++)
        {
            for (int j = 0; j < Columns; j++)
            {
                Tile tile = tiles[i, j];
                graph.position[i, j] = GridIndex2Position(new Vector2Int(i, j));
                graph.weight[i, j] = tile.type == TileType.Road && tile.ObstacleWeight >= 0 ? tile.ObstacleWeight : float.PositiveInfinity;
            }
        }
        return graph;
    }

    /// <summary>
    /// A born point marker at pos, under the terrain so Clear takes it away.
    /// </summary>
    public GameObject InstantiateBornPoint(Vector3 pos)
    {
        GameObject prefab = TSingleton<AssetsManager>.Instance.GetAssetFromCache<GameObject>(BornPointKey);
        return Instantiate(prefab, pos, Quaternion.identity, root);
    }

    #region TerrainEvent
    /// <summary>
    /// The cell under pos; outside the map the nearest cell when alwaysValid, else
    /// Vector2IntExt.Null.
    /// </summary>
    private Vector2Int Position2GridIndex(Vector3 pos, bool alwaysValid)
    {
        Vector3 p = pos - root.position;
        Vector2Int index = new Vector2Int(Mathf.FloorToInt(-p.z / Grid.Size), Mathf.FloorToInt(p.x / Grid.Size));
        if (!VerifyGridIndex(index))
        {
            return alwaysValid ? GetValidIndex(index) : Vector2IntExt.Null;
        }
        return index;
    }

    private bool VerifyGridIndex(Vector2Int index)
    {
        return index.x >= 0 && index.x < Rows && index.y >= 0 && index.y < Columns;
    }

    /// <summary>
    /// The index clamped into the map.
    /// </summary>
    private Vector2Int GetValidIndex(Vector2Int index)
    {
        return new Vector2Int(Mathf.Clamp(index.x, 0, Rows - 1), Mathf.Clamp(index.y, 0, Columns - 1));
    }

    /// <summary>
    /// Where the ray meets the ground tiles (layer Terrain): the centre of that cell when isCenter,
    /// else the point itself; Vector3.negativeInfinity when it misses the map.
    /// </summary>
    private Vector3 GetRaycastGridPosition(Ray ray, bool isCenter)
    {
        if (!Physics.Raycast(ray, out RaycastHit hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Terrain")))
        {
            return Vector3.negativeInfinity;
        }
        Vector2Int index = Position2GridIndex(hit.point, false);
        if (!index.IsValid())
        {
            return Vector3.negativeInfinity;
        }
        return isCenter ? GridIndex2Position(index) : hit.point;
    }

    /// <summary>
    /// The cells a trap covers: its occupancy turned with it, from the cell it stands on; none off
    /// the map.
    /// </summary>
    private Vector2Int[] GetTrapCells(Transform trap, Vector2Int[] occupancy)
    {
        Vector2Int center = Position2GridIndex(trap.position, false);
        if (!center.IsValid())
        {
            return new Vector2Int[0];
        }
        Vector2Int[] cells = Terrain.GetOccupancyByTransform(trap, occupancy);
        for (int i = 0; i < cells.Length; i++)
        {
            cells[i] += center;
        }
        return cells;
    }

    /// <summary>
    /// The wall side a wall trap standing in a wall cell and facing forward is mounted on, and the
    /// cell in front of it.
    /// </summary>
    private (int side, Vector2Int front) GetWallSide(Transform trap, Vector2Int cell)
    {
        Vector3 forward = trap.forward;
        Vector3 direction = new Vector3(Mathf.Round(forward.x), 0, Mathf.Round(forward.z));
        return (Tile.GetWallDiractionIndex(direction), cell + new Vector2Int(-Mathf.RoundToInt(direction.z), Mathf.RoundToInt(direction.x)));
    }

    /// <summary>
    /// A ground trap needs free road (not track, not broken) in every cell it covers. A wall trap
    /// stands in a wall cell, mounted on the fixed face it looks out of, with road or water in
    /// front of it, and one trap per face.
    /// </summary>
    private bool CheckTrapPlacementValid(Transform trap, Vector2Int[] occupancy, TrapType type)
    {
        Vector2Int[] cells = GetTrapCells(trap, occupancy);
        if (cells.Length == 0)
        {
            return false;
        }
        foreach (Vector2Int cell in cells)
        {
            if (!VerifyGridIndex(cell))
            {
                return false;
            }
            Tile tile = tiles[cell.x, cell.y];
            if (type.Contains(TrapType.OnWall))
            {
                (int side, Vector2Int front) = GetWallSide(trap, cell);
                if (side < 0 || !(tile.IsWall || tile.moveTile != null) || !tile.IsHold_Wall(side)
                    || heldWallSides.Contains((cell, side))
                    || !VerifyGridIndex(front) || !tiles[front.x, front.y].CanWallTrapOver)
                {
                    return false;
                }
            }
            else if (!tile.IsRoad || tile.IsBroken || tile.isHold)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Marks the cells a trap covers as taken (isPlace) or free again and returns them: a wall
    /// trap takes its wall face, a container trap makes its cells containers, any other trap holds
    /// its cells.
    /// </summary>
    private Vector2Int[] SetTileInfoByTrap(Transform trap, Vector2Int[] occupancy, TrapType type, bool isPlace)
    {
        List<Vector2Int> cells = new List<Vector2Int>();
        foreach (Vector2Int cell in GetTrapCells(trap, occupancy))
        {
            if (!VerifyGridIndex(cell))
            {
                continue;
            }
            cells.Add(cell);
            Tile tile = tiles[cell.x, cell.y];
            if (type.Contains(TrapType.OnWall))
            {
                int side = GetWallSide(trap, cell).side;
                if (isPlace)
                {
                    heldWallSides.Add((cell, side));
                }
                else
                {
                    heldWallSides.Remove((cell, side));
                }
            }
            else if (type.Contains(TrapType.Container))
            {
                tile.isContainer = isPlace;
            }
            else
            {
                tile.isHold = isPlace;
            }
        }
        return cells.ToArray();
    }

    /// <summary>
    /// Marks the distance cells in front of the cell at position along forward (the cells a trap
    /// there reaches), after taking away the marks shown before when isHideBefore. True when a
    /// cell was marked.
    /// </summary>
    private bool ShowTrapAttackArea(Vector3 position, Vector3 forward, int distance, bool isHideBefore)
    {
        if (isHideBefore)
        {
            HideTrapAttackArea();
        }
        Vector2Int cell = Position2GridIndex(position, false);
        if (!cell.IsValid())
        {
            return false;
        }
        Vector2Int step = new Vector2Int(-Mathf.RoundToInt(forward.z), Mathf.RoundToInt(forward.x));
        bool isShown = false;
        for (int i = 1; i <= distance; i++)
        {
            Vector2Int index = cell + step * i;
            if (!VerifyGridIndex(index))
            {
                break;
            }
            GameObject area = attackAreaPool.Pop();
            area.transform.position = GridIndex2Position(index);
            attackAreas.Add(area);
            isShown = true;
        }
        return isShown;
    }

    private void HideTrapAttackArea()
    {
        foreach (GameObject area in attackAreas)
        {
            attackAreaPool.Push(area);
        }
        attackAreas.Clear();
    }

    /// <summary>
    /// Marks every cell a trap of that type could take: free road on the ground, the top of walls
    /// with a free fixed face over road or water for wall traps.
    /// </summary>
    private void ShowTrapPlaceableSign(TrapType type)
    {
        HideTrapPlaceableSign();
        for (int i = 0; i < Rows; i++)
        {
            for (int j = 0; j < Columns; j++)
            {
                Vector2Int cell = new Vector2Int(i, j);
                Tile tile = tiles[i, j];
                Vector3 position;
                if (type.Contains(TrapType.OnWall))
                {
                    if (!HasFreeWallSide(cell))
                    {
                        continue;
                    }
                    position = tile.WallPos + Vector3.up * Grid.HalfSize;
                }
                else
                {
                    if (!tile.IsRoad || tile.IsBroken || tile.isHold)
                    {
                        continue;
                    }
                    position = tile.CraftPos;
                }
                GameObject sign = placeableSignPool.Pop();
                sign.transform.position = position;
                placeableSigns.Add(sign);
            }
        }
    }

    private bool HasFreeWallSide(Vector2Int cell)
    {
        Tile tile = tiles[cell.x, cell.y];
        if (!(tile.IsWall || tile.moveTile != null))
        {
            return false;
        }
        for (int side = 0; side < 4; side++)
        {
            Vector3 direction = Tile.GetWallDiraction(side);
            Vector2Int front = cell + new Vector2Int(-Mathf.RoundToInt(direction.z), Mathf.RoundToInt(direction.x));
            if (tile.IsHold_Wall(side) && !heldWallSides.Contains((cell, side))
                && VerifyGridIndex(front) && tiles[front.x, front.y].CanWallTrapOver)
            {
                return true;
            }
        }
        return false;
    }

    private void HideTrapPlaceableSign()
    {
        foreach (GameObject sign in placeableSigns)
        {
            placeableSignPool.Push(sign);
        }
        placeableSigns.Clear();
    }

    /// <summary>
    /// The box under the trap, one per covered cell, turned with it, in the material that tells
    /// whether the trap can be placed there. The box is on the TrapBox layer, where a press starts dragging the
    /// trap.
    /// </summary>
    private void ShowTrapBox(Transform trap, Vector2Int[] occupancy, bool isValid)
    {
        HideTrapBox();
        foreach (Vector2Int offset in occupancy)
        {
            GameObject box = trapBoxPool.Pop();
            box.transform.SetPositionAndRotation(trap.position + trap.TransformDirection(new Vector3(offset.x, 0, offset.y)) * Grid.Size, trap.rotation);
            foreach (Renderer renderer in box.GetComponentsInChildren<Renderer>())
            {
                renderer.sharedMaterial = isValid ? validBoxMaterial : invalidBoxMaterial;
            }
            trapBoxes.Add(box);
        }
    }

    private void HideTrapBox()
    {
        foreach (GameObject box in trapBoxes)
        {
            trapBoxPool.Push(box);
        }
        trapBoxes.Clear();
    }

    /// <summary>
    /// Stops (false) or restarts the moving walls.
    /// </summary>
    private void ActiveMoveTile(bool isActive)
    {
        isMoveTileActive = isActive;
    }

    /// <summary>
    /// The TerrainAttribute values GlobalInfos reads.
    /// </summary>
    private object GetAttribute(Enum attribute)
    {
        switch ((TerrainAttribute)attribute)
        {
            case TerrainAttribute.Tiles:
                return tiles;
            case TerrainAttribute.TerrainTiles:
                return terrainTiles;
            case TerrainAttribute.Size:
                return Grid.Size;
            case TerrainAttribute.HalfSize:
                return Grid.HalfSize;
            case TerrainAttribute.BoundingBox:
                return new Bounds(root.position + new Vector3(Columns * Grid.HalfSize, -Grid.HalfSize, -Rows * Grid.HalfSize),
                    new Vector3(Columns, 1, Rows) * Grid.Size);
            case TerrainAttribute.BornPoints:
                return bornPoints;
            case TerrainAttribute.EndPoints:
                return endPoints;
            case TerrainAttribute.VirtualWallList:
                return TSingleton<MapDataParser>.Instance.RandomWallList;
            case TerrainAttribute.VirtualWallObsWeight:
                return virtualWallObsWeight;
            case TerrainAttribute.TerrainRoot:
                return root;
        }
        return null;
    }
    #endregion
}
