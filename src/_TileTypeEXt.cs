/// <summary>
/// Treats a _TileType as four packed one-byte layers, with layer n in bits 8n to 8n + 7, and reads,
/// finds, replaces or clears the byte for one layer.
/// </summary>
public static class _TileTypeExt
{
    public static _TileType GetTypeInLayer(this _TileType all, int layer)
    {
        if (layer < (int)_TileLayerType.Layer1 || layer > (int)_TileLayerType.Layer4)
        {
            return _TileType.Null;
        }
        // Multiplication binds before the shift, and the shift before the and; layer number 1, for
        // example, masks with 0xFF << 8 = 0xFF00.
        return (_TileType)(0xFF << layer * 8 & (int)all);
    }

    public static int GetLayer(this _TileType type)
    {
        // Returns the lowest layer whose byte is non-zero, so a value with several layers set
        // reports only the first one.
        for (int i = (int)_TileLayerType.Layer1; i <= (int)_TileLayerType.Layer4; i++)
        {
            if ((0xFF << i * 8 & (int)type) != 0)
            {
                return i;
            }
        }
        return (int)_TileLayerType.Invalid;
    }

    public static _TileType SetType(this _TileType all, _TileType type)
    {
        int typeLayer = GetLayer(type);

        if (typeLayer == (int)_TileLayerType.Invalid)
        {
            return all;
        }

        // Clears the byte of type's layer in all, then ORs type in, leaving the other layers as
        // they were; a type with no bits set leaves all unchanged.
        return (_TileType)((~(0xFF << typeLayer * 8) & (int)all) | (int)type);
    }

    public static _TileType ClearTypeInLayer(this _TileType all, int layer)
    {
        if (layer < (int)_TileLayerType.Layer1 || layer > (int)_TileLayerType.Layer4)
        {
            return all;
        }

        return (_TileType)(~(0xFF << layer * 8) & (int)all);
    }
}
