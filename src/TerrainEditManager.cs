using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Model of the old terrain editor: the grid of EditorTiles, the tile, rotation and tool the
/// designer has picked, and the goal. It runs the active tool every frame, keeps the camera's
/// bounds in step with the grid, and saves the map (level files and test files) at the end of
/// every frame that changed it.
/// </summary>
public class TerrainEditManager : TSceneSingleton<TerrainEditManager>
{
    /// <summary>
    /// Resources folder of the files TerrainDataManager.Save2Temp writes for a test run.
    /// </summary>
    public static readonly string TempDataPath = "TerrainEditTemp/";

    /// <summary>
    /// Smallest and largest number of rows or columns the grid may have.
    /// </summary>
    private const int MinSize = 1;
    private const int MaxSize = 100;

    /// <summary>
    /// Grid indexed [row, column]; rows run along world -z and columns along world +x.
    /// </summary>
    public EditorTile[,] Tiles { get; private set; } = new EditorTile[0, 0];

    public GameObject SelectTile;
    public Vector2Int SelectTilePos = Vector2Int.one * -1;

    /// <summary>
    /// Edge of a cell in world units; EditorTile.Create and TerrainDataParser lay cells out for 1.
    /// </summary>
    public float Size { get; } = 1f;

    public TileMode currentTileMode = TileMode.Road;
    /// <summary>
    /// -1 while no tile of the current mode is picked.
    /// </summary>
    public int currentTileID = -1;
    public ToolMode currentToolMode = ToolMode.Normal;

    private Vector2Int endPoint = Vector2Int.one * -1;
    /// <summary>
    /// The goal cell, (-1,-1) when there is none. Setting it marks the map for saving.
    /// </summary>
    public Vector2Int EndPoint
    {
        get { return endPoint; }
        set
        {
            endPoint = value;
            isDirty = true;
        }
    }

    public GameObject EndSign;

    /// <summary>
    /// Yaw given to newly added tiles: 0, 90, 180 or 270.
    /// </summary>
    public int PreRotateAngle;

    /// <summary>
    /// The level the map is saved as.
    /// </summary>
    public int Level;

    /// <summary>
    /// Parent of every placed tile; its position is the grid's top left corner.
    /// </summary>
    private Transform root;
    /// <summary>
    /// The board under the grid, on the Terrain layer, so a click finds empty cells too.
    /// </summary>
    private BoxCollider board;
    private bool isDirty;

    protected override void Awake()
    {
        base.Awake();
        root = new GameObject("TerrainRoot").transform;
        root.SetParent(transform, false);
        board = new GameObject("Board").AddComponent<BoxCollider>();
        board.gameObject.layer = LayerMask.NameToLayer("Terrain");
        board.transform.SetParent(transform, false);
        board.enabled = false;
    }

    private void Start()
    {
        TSceneSingleton<WallUnitGroupView>.Instance.Init();
    }

    /// <summary>
    /// The active tool works on the grid once there is one, and not during a trap test, whose
    /// clicks pick points on the map.
    /// </summary>
    private void Update()
    {
        if (Tiles.Length == 0 || TSingleton<EditInfo>.Instance.IsTrapTestMode)
        {
            return;
        }
        TSingleton<ToolManager>.Instance.Dic_Tool[currentToolMode].Update();
    }

    private void LateUpdate()
    {
        if (!isDirty)
        {
            return;
        }
        isDirty = false;
        TSingleton<TerrainDataManager>.Instance.Save(Tiles, EndPoint, Level);
        TSingleton<TerrainDataManager>.Instance.Save2Temp(Tiles, EndPoint);
        // The level's files are cached anew as saved, for a test plays them from the cache.
        foreach (string key in new[] { string.Format("TerrainData/Level{0}.csv", Level), string.Format("MapData/Level{0}.csv", Level) })
        {
            TSingleton<AssetsManager>.Instance.UnloadAssetCache(key);
            TSingleton<AssetsManager>.Instance.LoadAssetToCacheAsync<TextAsset>(key, null);
        }
    }

    #region grid

    /// <summary>
    /// Builds an empty grid of size.y rows and size.x columns in place of the current map.
    /// Returns 0 when set, 1 when a side is out of range, 2 when the size is unchanged.
    /// </summary>
    public int SetSize(Vector2Int size)
    {
        if (size.x < MinSize || size.y < MinSize || size.x > MaxSize || size.y > MaxSize)
        {
            return 1;
        }
        if (size.y == Tiles.GetLength(0) && size.x == Tiles.GetLength(1))
        {
            return 2;
        }
        Clear();
        Tiles = new EditorTile[size.y, size.x];
        for (int i = 0; i < size.y; i++)
        {
            for (int j = 0; j < size.x; j++)
            {
                Tiles[i, j] = EditorTile.Create(root.position, i, j);
            }
        }
        UpdateBounds();
        isDirty = true;
        return 0;
    }

    /// <summary>
    /// Replaces the map with the saved one of a level: its terrain file gives the tiles, its map
    /// file the goal.
    /// </summary>
    public void ReEdit(int level)
    {
        Clear();
        Level = level;
        string terrainKey = string.Format("TerrainData/Level{0}.csv", level);
        string mapKey = string.Format("MapData/Level{0}.csv", level);
        // The files are read anew, as saved.
        TSingleton<AssetsManager>.Instance.UnloadAssetCache(terrainKey);
        TSingleton<AssetsManager>.Instance.UnloadAssetCache(mapKey);
        TSingleton<AssetsManager>.Instance.LoadAssetToCacheAsync<TextAsset>(terrainKey, terrainLoaded =>
        {
            TSingleton<AssetsManager>.Instance.LoadAssetToCacheAsync<TextAsset>(mapKey, mapLoaded =>
            {
                TerrainDataParser parser = TSingleton<TerrainDataParser>.Instance;
                bool parsed = terrainLoaded && mapLoaded && parser.Parse(root.gameObject, level, true) && TSingleton<MapDataParser>.Instance.Parse(mapKey);
                if (!parsed)
                {
                    Debug.LogErrorFormat("[{0}]: level {1} can not be loaded.", GetType(), level);
                    return;
                }
                Tiles = parser.Tiles;
                for (int i = 0; i < Tiles.GetLength(0); i++)
                {
                    for (int j = 0; j < Tiles.GetLength(1); j++)
                    {
                        Tiles[i, j].TilePosition = EditorTile.Create(root.position, i, j).TilePosition;
                    }
                }
                parser.ParsePosInfo();

                if (TSingleton<MapDataParser>.Instance.EndPoint != Vector2Int.one * -1)
                {
                    Vector2Int goal = TSingleton<MapDataParser>.Instance.EndPoint;
                    EndSign = Instantiate(Resources.Load<GameObject>("Prefabs/TerrainEdit/Sign/SelectSign_EndPoint"));
                    EndSign.transform.position = Tiles[goal.x, goal.y].TilePosition + Vector3.up * Size;
                    EndSign.transform.localScale = Vector3.one * Size;
                    endPoint = goal;
                }
                UpdateBounds();
                isDirty = true;
            });
        });
    }

    /// <summary>
    /// Removes every tile, the goal and the selection and leaves an empty grid; nothing is saved.
    /// </summary>
    public void Clear()
    {
        foreach (Transform tile in root)
        {
            Destroy(tile.gameObject);
        }
        if (EndSign != null)
        {
            Destroy(EndSign);
        }
        EndSign = null;
        endPoint = Vector2Int.one * -1;
        SelectTile = null;
        SelectTilePos = Vector2Int.one * -1;
        Tiles = new EditorTile[0, 0];
        board.enabled = false;
        TSingleton<TerrainDataParser>.Instance.Clear();
        isDirty = false;
    }

    /// <summary>
    /// Inserts an empty row or column before (isFront) or after line index; the lines behind it
    /// move one cell on.
    /// </summary>
    public void AddLine(bool isCol, int index, bool isFront)
    {
        int rows = Tiles.GetLength(0);
        int cols = Tiles.GetLength(1);
        if ((isCol ? cols : rows) + 1 > MaxSize)
        {
            return;
        }
        int line = isFront ? index : index + 1;
        EditorTile[,] tiles = new EditorTile[isCol ? rows : rows + 1, isCol ? cols + 1 : cols];
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                Vector2Int target = Shift(new Vector2Int(i, j), isCol, line, 1);
                tiles[target.x, target.y] = EditorTile.MoveTo(Tiles, i, j, target.x, target.y);
            }
        }
        for (int i = 0; i < tiles.GetLength(0); i++)
        {
            for (int j = 0; j < tiles.GetLength(1); j++)
            {
                if (tiles[i, j] == null)
                {
                    tiles[i, j] = EditorTile.Create(root.position, i, j);
                }
            }
        }
        Resize(tiles, isCol, line, 1);
    }

    /// <summary>
    /// Removes a row or column with every tile that stands on it, multi-cell tiles included; the
    /// lines behind it move one cell back. The grid keeps at least one line.
    /// </summary>
    public void DeleteLine(bool isCol, int index)
    {
        int rows = Tiles.GetLength(0);
        int cols = Tiles.GetLength(1);
        if ((isCol ? cols : rows) - 1 < MinSize)
        {
            return;
        }
        for (int k = 0; k < (isCol ? rows : cols); k++)
        {
            Vector2Int cell = isCol ? new Vector2Int(k, index) : new Vector2Int(index, k);
            EditorTile tile = Tiles[cell.x, cell.y];
            if (tile.moveTile != null)
            {
                Remove(tile.moveTile.gameObject);
                tile.moveTile = null;
            }
            foreach (TileLayer layer in new[] { TileLayer.Upper, TileLayer.Base })
            {
                Vector2Int owner = GetOwner(cell, layer);
                if (owner != Vector2Int.one * -1)
                {
                    Remove(Lift(owner, layer));
                }
            }
            if (cell == EndPoint)
            {
                RemoveEndPoint();
            }
        }
        if ((isCol ? SelectTilePos.y : SelectTilePos.x) == index)
        {
            SelectTilePos = Vector2Int.one * -1;
        }
        EditorTile[,] tiles = new EditorTile[isCol ? rows : rows - 1, isCol ? cols - 1 : cols];
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                if ((isCol ? j : i) == index)
                {
                    continue;
                }
                Vector2Int target = Shift(new Vector2Int(i, j), isCol, index, -1);
                tiles[target.x, target.y] = EditorTile.MoveTo(Tiles, i, j, target.x, target.y);
            }
        }
        Resize(tiles, isCol, index, -1);
    }

    /// <summary>
    /// Moves a cell index by offset when it lies on or behind line.
    /// </summary>
    private static Vector2Int Shift(Vector2Int cell, bool isCol, int line, int offset)
    {
        if (isCol && cell.y >= line)
        {
            return new Vector2Int(cell.x, cell.y + offset);
        }
        if (!isCol && cell.x >= line)
        {
            return new Vector2Int(cell.x + offset, cell.y);
        }
        return cell;
    }

    /// <summary>
    /// Takes the regrown grid: covered cells are pointed at their owners again, and the goal and
    /// the selection follow their cells.
    /// </summary>
    private void Resize(EditorTile[,] tiles, bool isCol, int line, int offset)
    {
        Tiles = tiles;
        foreach (EditorTile tile in Tiles)
        {
            tile.ParentPos[(int)TileLayer.Base] = Vector2Int.one * -1;
            tile.ParentPos[(int)TileLayer.Upper] = Vector2Int.one * -1;
        }
        for (int i = 0; i < Tiles.GetLength(0); i++)
        {
            for (int j = 0; j < Tiles.GetLength(1); j++)
            {
                for (int layer = 0; layer < 2; layer++)
                {
                    foreach (Vector2Int child in Tiles[i, j].ChildPos[layer])
                    {
                        if (child != new Vector2Int(i, j) && IsInGrid(child))
                        {
                            Tiles[child.x, child.y].ParentPos[layer] = new Vector2Int(i, j);
                        }
                    }
                }
            }
        }
        if (endPoint != Vector2Int.one * -1)
        {
            endPoint = Shift(endPoint, isCol, line, offset);
            if (EndSign != null)
            {
                EndSign.transform.position = Tiles[endPoint.x, endPoint.y].TilePosition + Vector3.up * Size;
            }
        }
        if (SelectTilePos != Vector2Int.one * -1)
        {
            SelectTilePos = Shift(SelectTilePos, isCol, line, offset);
        }
        UpdateBounds();
        isDirty = true;
    }

    /// <summary>
    /// Fits the board to the grid, one cell deep under the ground. The camera pans over the whole
    /// grid; its first Init also places it over the grid.
    /// </summary>
    private void UpdateBounds()
    {
        float width = Tiles.GetLength(1) * Size;
        float length = Tiles.GetLength(0) * Size;
        board.center = new Vector3(width / 2, -Size / 2, -length / 2);
        board.size = new Vector3(width, Size, length);
        board.enabled = true;
        TSceneSingleton<Editor_CameraController>.Instance.SetBounds(GetBounds());
        TSceneSingleton<Editor_CameraController>.Instance.Init();
    }

    /// <summary>
    /// Box around the grid, from the bottom of the base tiles to the top of the upper tiles,
    /// centred on the ground.
    /// </summary>
    public Bounds GetBounds()
    {
        float width = Tiles.GetLength(1) * Size;
        float length = Tiles.GetLength(0) * Size;
        return new Bounds(root.position + new Vector3(width / 2, 0, -length / 2), new Vector3(width, 2 * Size, length));
    }

    #endregion

    #region index

    /// <summary>
    /// The cell under a world position, or (-1,-1) outside the grid.
    /// </summary>
    public Vector2Int GetTileIndex(Vector3 position)
    {
        Vector3 local = position - root.position;
        Vector2Int index = new Vector2Int(Mathf.FloorToInt(-local.z / Size), Mathf.FloorToInt(local.x / Size));
        return IsInGrid(index) ? index : Vector2Int.one * -1;
    }

    /// <summary>
    /// The nearest cell of the grid, so an index equals its valid index only inside the grid.
    /// </summary>
    public Vector2Int GetValidIndex(Vector2Int index)
    {
        return new Vector2Int(Mathf.Clamp(index.x, 0, Tiles.GetLength(0) - 1), Mathf.Clamp(index.y, 0, Tiles.GetLength(1) - 1));
    }

    public Vector2Int getClickIndex()
    {
        return TSceneSingleton<EditInputManager>.Instance.getClickIndex();
    }

    private bool IsInGrid(Vector2Int index)
    {
        return index.x >= 0 && index.y >= 0 && index.x < Tiles.GetLength(0) && index.y < Tiles.GetLength(1);
    }

    #endregion

    #region tiles

    /// <summary>
    /// Whether the picked tile, turned by PreRotateAngle, fits with its owner cell at index.
    /// </summary>
    public bool isValid(Vector2Int index)
    {
        GameObject prefab;
        if (!TSingleton<TileLoader>.Instance.GetTilesDic()[currentTileMode].TryGetValue(currentTileID, out prefab))
        {
            return false;
        }
        Vector2Int[] cells = GetCells(index, GetPoints(prefab.name), Quaternion.Euler(0, PreRotateAngle, 0));
        return CanPlace(currentTileMode, cells, null);
    }

    /// <summary>
    /// Whether a placed tile, turned as its transform is now, fits with its owner cell at pos;
    /// the cells it covers itself count as free.
    /// </summary>
    public bool isValid(Transform tile, Vector2Int pos, Vector2Int[] points)
    {
        string name = tile.name.Replace("(Clone)", "");
        TileMode mode = (TileMode)System.Enum.Parse(typeof(TileMode), name.Split('_')[0]);
        return CanPlace(mode, GetCells(pos, points, tile.rotation), tile.gameObject);
    }

    /// <summary>
    /// Layering rules: a cell holds one tile per layer (the moving tile has its own slot on the
    /// upper layer); every covered cell must be inside the grid; an upper or moving tile needs a
    /// base under each cell; a wall can't stand on the goal; a base under an upper tile, a moving
    /// tile or the goal can't be moved off it.
    /// </summary>
    private bool CanPlace(TileMode mode, Vector2Int[] cells, GameObject self)
    {
        TileLayer layer = TileModeTranslation.Mode2Layer(mode);
        foreach (Vector2Int cell in cells)
        {
            if (!IsInGrid(cell))
            {
                return false;
            }
            EditorTile tile = Tiles[cell.x, cell.y];
            if (mode == TileMode.MoveWall)
            {
                if (tile.moveTile != null && tile.moveTile.gameObject != self)
                {
                    return false;
                }
            }
            else
            {
                GameObject occupant = GetTile(cell, layer);
                if (occupant != null && occupant != self)
                {
                    return false;
                }
            }
            if (layer == TileLayer.Upper && GetTile(cell, TileLayer.Base) == null)
            {
                return false;
            }
            if (layer == TileLayer.Upper && mode != TileMode.MoveWall && cell == EndPoint)
            {
                return false;
            }
        }
        if (layer == TileLayer.Base && self != null)
        {
            foreach (Vector2Int cell in GetFootprint(self))
            {
                if (System.Array.IndexOf(cells, cell) < 0 && IsBearing(cell))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Places the picked tile, turned by PreRotateAngle, with its owner cell at index.
    /// </summary>
    public void AddTile(Vector2Int index)
    {
        GameObject prefab = TSingleton<TileLoader>.Instance.GetTilesDic()[currentTileMode][currentTileID];
        GameObject tile = Instantiate(prefab, root);
        // The editor and its files read the mode and ID back from the name.
        tile.name = prefab.name;
        tile.transform.localScale = Vector3.one * Size;
        tile.transform.Rotate(Vector3.up, PreRotateAngle);
        Place(index, tile.transform, currentTileMode, GetPoints(tile.name));
        isDirty = true;
    }

    /// <summary>
    /// Removes the tile on a layer of a cell: on the upper layer the moving tile goes first. A
    /// tile covering several cells goes as a whole. A base stays while anything stands on it.
    /// </summary>
    public void DeleteTile(Vector2Int index, TileLayer layer)
    {
        EditorTile tile = Tiles[index.x, index.y];
        if (layer == TileLayer.Upper && tile.moveTile != null)
        {
            Remove(tile.moveTile.gameObject);
            tile.moveTile = null;
            isDirty = true;
            return;
        }
        Vector2Int owner = GetOwner(index, layer);
        if (owner == Vector2Int.one * -1)
        {
            return;
        }
        if (layer == TileLayer.Base)
        {
            foreach (Vector2Int cell in Tiles[owner.x, owner.y].ChildPos[(int)TileLayer.Base])
            {
                if (IsBearing(cell))
                {
                    return;
                }
            }
        }
        Remove(Lift(owner, layer));
        isDirty = true;
    }

    /// <summary>
    /// Moves a placed tile from owner cell from to owner cell to, covering the given points as
    /// turned by its transform.
    /// </summary>
    public void ModifyTile(Vector2Int from, Vector2Int to, Vector2Int[] points, Transform tile, TileMode mode)
    {
        if (mode == TileMode.MoveWall)
        {
            Tiles[from.x, from.y].moveTile = null;
        }
        else
        {
            Lift(from, TileModeTranslation.Mode2Layer(mode));
        }
        Place(to, tile, mode, points);
        isDirty = true;
    }

    public void RemoveEndPoint()
    {
        if (EndSign != null)
        {
            Destroy(EndSign);
        }
        EndSign = null;
        EndPoint = Vector2Int.one * -1;
    }

    /// <summary>
    /// Moving tiles are hidden while a trap test runs, which makes its own.
    /// </summary>
    public void HideMoveTile()
    {
        SetMoveTilesActive(false);
    }

    public void ShowMoveTile()
    {
        SetMoveTilesActive(true);
    }

    private void SetMoveTilesActive(bool active)
    {
        foreach (EditorTile tile in Tiles)
        {
            if (tile.moveTile != null)
            {
                tile.moveTile.gameObject.SetActive(active);
            }
        }
    }

    /// <summary>
    /// Puts a tile into its slot of the owner cell, moves it onto the cell, and records the cells
    /// it covers (the owner's ChildPos, the others' ParentPos).
    /// </summary>
    private void Place(Vector2Int owner, Transform tile, TileMode mode, Vector2Int[] points)
    {
        EditorTile cell = Tiles[owner.x, owner.y];
        TileLayer layer = TileModeTranslation.Mode2Layer(mode);
        if (mode == TileMode.MoveWall)
        {
            cell.moveTile = tile;
            tile.position = cell.TilePosition + Vector3.up * Size;
            return;
        }
        if (layer == TileLayer.Base)
        {
            cell.BaseTile = tile.gameObject;
            tile.position = cell.TilePosition;
        }
        else
        {
            cell.UpperTile = tile.gameObject;
            tile.position = cell.TilePosition + Vector3.up * Size;
        }
        cell.ChildPos[(int)layer].Clear();
        foreach (Vector2Int child in GetCells(owner, points, tile.rotation))
        {
            cell.ChildPos[(int)layer].Add(child);
            if (child != owner)
            {
                Tiles[child.x, child.y].ParentPos[(int)layer] = owner;
            }
        }
    }

    /// <summary>
    /// Takes the tile of a layer out of its owner cell and frees the cells it covered.
    /// </summary>
    private GameObject Lift(Vector2Int owner, TileLayer layer)
    {
        EditorTile cell = Tiles[owner.x, owner.y];
        foreach (Vector2Int child in cell.ChildPos[(int)layer])
        {
            if (child != owner && IsInGrid(child) && Tiles[child.x, child.y].ParentPos[(int)layer] == owner)
            {
                Tiles[child.x, child.y].ParentPos[(int)layer] = Vector2Int.one * -1;
            }
        }
        cell.ChildPos[(int)layer].Clear();
        GameObject tile;
        if (layer == TileLayer.Base)
        {
            tile = cell.BaseTile;
            cell.BaseTile = null;
        }
        else
        {
            tile = cell.UpperTile;
            cell.UpperTile = null;
        }
        return tile;
    }

    private void Remove(GameObject tile)
    {
        if (SelectTile == tile)
        {
            SelectTile = null;
        }
        Destroy(tile);
    }

    /// <summary>
    /// The owner cell of the tile covering a cell on a layer, or (-1,-1) when the layer is free.
    /// </summary>
    private Vector2Int GetOwner(Vector2Int index, TileLayer layer)
    {
        EditorTile tile = Tiles[index.x, index.y];
        if ((layer == TileLayer.Base ? tile.BaseTile : tile.UpperTile) != null)
        {
            return index;
        }
        return tile.ParentPos[(int)layer];
    }

    private GameObject GetTile(Vector2Int index, TileLayer layer)
    {
        Vector2Int owner = GetOwner(index, layer);
        if (owner == Vector2Int.one * -1)
        {
            return null;
        }
        return layer == TileLayer.Base ? Tiles[owner.x, owner.y].BaseTile : Tiles[owner.x, owner.y].UpperTile;
    }

    /// <summary>
    /// Whether something stands on a cell's base: an upper tile, a moving tile or the goal.
    /// </summary>
    private bool IsBearing(Vector2Int cell)
    {
        return GetTile(cell, TileLayer.Upper) != null || Tiles[cell.x, cell.y].moveTile != null || cell == EndPoint;
    }

    /// <summary>
    /// The cells a placed base or upper tile covers now.
    /// </summary>
    private IEnumerable<Vector2Int> GetFootprint(GameObject tile)
    {
        foreach (EditorTile cell in Tiles)
        {
            if (cell.BaseTile == tile)
            {
                return cell.ChildPos[(int)TileLayer.Base];
            }
            if (cell.UpperTile == tile)
            {
                return cell.ChildPos[(int)TileLayer.Upper];
            }
        }
        return new Vector2Int[0];
    }

    /// <summary>
    /// A tile's footprint from TileInfo: x is the offset along world x, y along world z.
    /// </summary>
    private static Vector2Int[] GetPoints(string name)
    {
        return TSingleton<CfgManager>.Instance.GetTable<TileInfoTable>().GetRecord(name).Points;
    }

    /// <summary>
    /// The cells a footprint covers when its owner is at pos and it is turned by rotation, mapped
    /// as TerrainDataParser maps them: world +x to the next column, world +z to the row before.
    /// </summary>
    private static Vector2Int[] GetCells(Vector2Int pos, Vector2Int[] points, Quaternion rotation)
    {
        Vector2Int[] cells = new Vector2Int[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            Vector3 offset = rotation * new Vector3(points[i].x, 0, points[i].y);
            cells[i] = pos + new Vector2Int(-Mathf.RoundToInt(offset.z), Mathf.RoundToInt(offset.x));
        }
        return cells;
    }

    #endregion
}
