using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// Running on TSingleton
/// Load and cache all the sprites from the spriteatlas. Notify when a sprite is updated
/// </summary>
public class UISpriteResources : TSingleton<UISpriteResources>
{
    private UISpriteResources() { }

    /// <summary>
    /// The sprites is cached in this dictionary
    /// </summary>
    private Dictionary<string, Sprite> SpriteCache = new Dictionary<string, Sprite>();

    /// <summary>
    /// Load the sprite from sprite atlas and cache 
    /// </summary>
    /// <param name="AtlasPath"> The path of the sprite atlas</param>
    /// <param name="SpriteName">The name of the sprite in atlas</param>
    public Sprite LoadSprite(string AtlasPath, string SpriteName)
    {
        // The cache key is the atlas path joined to the sprite name with no separator.
        string AbsoluteSpritePath = AtlasPath + SpriteName;
        Sprite sprite = null;
        // if the sprite has not been loaded before, load and cache it
        if (!SpriteCache.TryGetValue(AbsoluteSpritePath, out sprite))
        {
            // If loading fails, the error is logged and null is returned without being cached, so
            // the next call tries again.
            try
            {
                // Load the sprite atlas
                SpriteAtlas atlas = AssetsManager.Instance.GetAssetFromCache<SpriteAtlas>(AtlasPath + ".spriteatlas");
                sprite = atlas.GetSprite(SpriteName);
                SpriteCache.Add(AbsoluteSpritePath, sprite);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
                Debug.Log(AtlasPath + "|" + SpriteName);
            }

        }
        return sprite;
    }

    public void Clear()
    {
        // Each cache key is atlas path plus sprite name, which differs from the ".spriteatlas" key
        // that was loaded.
        foreach(var tmp in SpriteCache)
        {
            AssetsManager.Instance.UnloadAssetCache(tmp.Key);
        }
        SpriteCache.Clear();
        Resources.UnloadUnusedAssets();
    }
}
