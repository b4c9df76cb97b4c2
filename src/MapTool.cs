/*
 * Owns the editor's terrain and answers map queries through tool events: size, bounding box,
 * raycast and position-to-grid conversion, placement checks, placing and clearing tiles, and map
 * data export. SetMapSize builds the Terrain and its MapData. Most handlers dereference terrain
 * without a check, so SetMapSize has to run before them. Enabling and disabling the tool shows and
 * hides the terrain's map root.
 */
using System;

public class MapTool : ATool
{
    Terrain terrain;
    MapData mapData;

    protected override void _InitOnce(params object[] args)
    {
        RegisterEvent(ToolEvent.MapTool_GetMapSize, LifecycleEventHandler(GetMapSize));

        RegisterEvent(ToolEvent.MapTool_GetMapBoundingBox, LifecycleEventHandler(GetMapBoundingBox));

        RegisterEvent(ToolEvent.MapTool_SetMapSize, LifecycleEventHandler(SetMapSize));

        RegisterEvent(ToolEvent.MapTool_GetRaycastGridPosition, LifecycleEventHandler(GetRaycastGridPosition));

        RegisterEvent(ToolEvent.MapTool_CheckTileValid, LifecycleEventHandler(CheckTileValid));

        RegisterEvent(ToolEvent.MapTool_SetTile, LifecycleEventHandler(SetTile));

        RegisterEvent(ToolEvent.MapTool_Position2GridIndex, LifecycleEventHandler(Position2GridIndex));

        RegisterEvent(ToolEvent.MapTool_ClearTile, LifecycleEventHandler(ClearTile));

        RegisterEvent(ToolEvent.MapTool_CheckGridContainType, LifecycleEventHandler(CheckGridContainType));

        RegisterEvent(ToolEvent.MapTool_GetMapData, LifecycleEventHandler(GetMapData));

        // SaveData is registered directly, without the LifecycleEventHandler wrapper used for the
        // other events, and it only logs the terrain.
        RegisterEvent(ToolEvent.SaveData, SaveData);
    }

    protected override void _OnEnable()
    {
        if (terrain == null)
            return;

        terrain.MapRoot.gameObject.SetActive(true);
    }

    protected override void _OnDisable()
    {
        if (terrain == null)
            return;

        terrain.MapRoot.gameObject.SetActive(false);
    }

    object SaveData(params object[] args)
    {
        UnityEngine.Debug.Log(terrain);

        return null;
    }

    object GetMapData(params object[] args)
    {
        // The same MapData object is refreshed from the terrain on each request and returned as
        // is.
        mapData.UpdateData(terrain);
        return mapData;
    }

    object GetMapBoundingBox(params object[] args)
    {
        if (terrain == null)
            return null;

        return terrain.BoundingBox;
    }
    
    object GetMapSize(params object[] args)
    {
        return terrain.MapSize;
    }

    object SetMapSize(params object[] args)
    {
        // Expects (int width, int length). Returns false for a wrong argument count or an
        // unchanged size, e.g. 20x30 when the map is already 20x30. Any other size replaces the
        // terrain and MapData with new objects.
        if (args.Length != 2)
            return false;

        int width  = (int)args[0];
        int length = (int)args[1];
        if (terrain != null && width == terrain.MapSize.Item1 && length == terrain.MapSize.Item2)
            return false;

        terrain = new Terrain(width, length);
        mapData = new MapData();

        return true;
    }

    object GetRaycastGridPosition(params object[] args)
    {
        UnityEngine.Ray ray      = (UnityEngine.Ray)args[0];
        return terrain.GetRaycastGridPosition(ray);
    }

    object Position2GridIndex(params object[] args)
    {
        // Returns null instead of converting when there is not exactly one Vector3 argument.
        if (args.Length != 1 || !(args[0] is UnityEngine.Vector3))
            return null;

        return terrain.Position2GridIndex((UnityEngine.Vector3)args[0]);
    }

    object CheckTileValid(params object[] args)
    {
        _Tile tile = (_Tile)args[0];
        // The tile's footprint cells are derived from its transform and occupancy. The grid types
        // are then checked through Grid.VerifyPlacement against the tile's type.
        UnityEngine.Vector2Int index = terrain.Position2GridIndex(tile.transform.position);
        if (!index.IsValid())
            return false;

        UnityEngine.Vector2Int[] occupancies = Terrain.GetOccupancyByTransform(tile.transform, Terrain.GetTileOccupancy(tile.Info.Occupancy));
        return terrain.VerifyPlacement(index, occupancies, (gridTypes) => Grid.VerifyPlacement(gridTypes, tile.Info.Type));
    }

    /// <summary>
    /// Expects (_Tile, int rotateRec), with rotateRec in 0..3. The tile is placed as an editor
    /// tile, so it is refused where its layer is already taken.
    /// </summary>
    object SetTile(params object[] args)
    {
        if (args.Length != 2)
            return false;

        _Tile tile      = (_Tile)args[0];
        int   rotateRec = (int)args[1];

        // The grid index comes from the tile's current world position, and rotateRec is passed on
        // unchanged.
        UnityEngine.Vector2Int index = terrain.Position2GridIndex(tile.transform.position);

        return terrain.AddTileToMap(tileID: tile.ID, centerGridIndex: index, rotateRec: rotateRec, isEditor: true);
    }

    object ClearTile(params object[] args)
    {
        if (args.Length != 1)
            return false;

        UnityEngine.Vector3 position = (UnityEngine.Vector3)args[0];
        UnityEngine.Vector2Int index = terrain.Position2GridIndex(position);
        if (!index.IsValid())
            return false;

        // Only the uppermost tile of the cell is removed per call.
        _Tile tile = terrain.Grids[index.x, index.y].GetUpperTile();
        if (tile != null)
        {
            // The type is read before clearing so the follow-up can still tell what kind of tile
            // was removed.
            _TileType type = tile.Type;

            if (terrain.ClearTileFromMap(tile))
            {
                // Removing a start or goal point also tells the enemy tool to drop the data tied
                // to that index and shows a warning. Other types need nothing more.
                switch(type)
                {
                    case _TileType.StartPoint : 
                        DispatchEvent(ToolEvent.EnemyTool_RemoveStartPoint, index); 
                        TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.WarningTips, $"起点{index}相关信息已删除");
                    break;
                    case _TileType.GoalPoint  : 
                        DispatchEvent(ToolEvent.EnemyTool_ClearTargetPoint, index); 
                        TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.WarningTips, $"终点{index}相关信息已删除");
                    break;
                }

                return true;
            }
        }

        return false;
    }

    object CheckGridContainType(params object[] args)
    {
        if (args.Length != 2)
            return false;

        UnityEngine.Vector2Int index = (UnityEngine.Vector2Int)args[0];
        _TileType              type  = (_TileType)args[1];

        // Out-of-range indexes give false. Otherwise the result is true only if the type is the
        // one held in its own layer of that cell.
        if (!terrain.VerifyGridIndex(index))
            return false;

        return terrain.Grids[index.x, index.y].TileTypes.GetTypeInLayer(type.GetLayer()) == type;
    }
}
