/*
 * Holds a saveable snapshot of a terrain: its width and length plus, for each tile, its ID, grid
 * position and RotateRec value. UpdateData fills the fields from a live Terrain. CollectFields
 * reports each field's name and type to the base class, and DeliverFields takes the values back
 * under the same names. DefaultValues_v0 supplies empty values for version 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MapData : ASaveableData {
    
    public int width;
    public int length;
    /// <summary>
    /// One entry per tile returned by GetTiles, with the tile's world position converted through
    /// the terrain's Position2GridIndex.
    /// </summary>
    public List<(int id, Vector2Int position, int rotateRec)> tileInfos;
    
    /****************************/
    /* override properties */
    public override string DataPath { get; set; }
    protected override int Version => 0;
    /****************************/
    
    public MapData() {}

    public MapData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    
    public void UpdateData(Terrain terrain) {
        width = terrain.MapSize.width;
        length = terrain.MapSize.length;
        var tiles = terrain.GetTiles();
        // Clearing first keeps repeated calls from appending a second copy of the tiles, which
        // means tileInfos must already be non-null here.
        tileInfos.Clear();
        foreach(var tile in tiles) {
            var position = terrain.Position2GridIndex(tile.transform.position);
            tileInfos.Add((tile.ID, position, tile.RotateRec));
        }
    }
    
    /****************************/
    /* Override methods */
    protected override Dictionary<string, Type> CollectFields() {
        // Types are read from the current values with GetType, so every field, tileInfos included,
        // must be non-null when this runs.
        var fields = new Dictionary<string, Type>();
        fields.Add(nameof(width), width.GetType());
        fields.Add(nameof(length), length.GetType());
        fields.Add(nameof(tileInfos), tileInfos.GetType());
        return fields;
    }

    protected override void DeliverFields(Dictionary<string, object> fields) {
        // Each name must be present as a key and hold a value of the cast type, or the lookup or
        // cast throws.
        width = (int)fields[nameof(width)];
        length = (int)fields[nameof(length)];
        tileInfos = (List<(int id, Vector2Int position, int rotateRec)>)fields[nameof(tileInfos)];
    }

    protected override void RegisterCompatibilityMethods() {
        RegisterDefaultValues(DefaultValues_v0);
    }

    Dictionary<string, object> DefaultValues_v0() {
        var fields = new Dictionary<string, object>();
        fields.Add(nameof(width), 0);
        fields.Add(nameof(length), 0);
        fields.Add(nameof(tileInfos), new List<(int id, Vector2Int position, int rotateRec)>());
        return fields;
    }
    /****************************/
}
