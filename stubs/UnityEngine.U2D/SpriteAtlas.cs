// Stand-in for Unity's UnityEngine.U2D.SpriteAtlas; written for this project, not the engine's code.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    /// <summary>
    /// A set of sprites looked up by name. Its sprites are the m_Sprites list, which the asset
    /// loader fills from the catalog entry's "sprites" (a list of sprite names, each becoming a
    /// placeholder Sprite of that name). GetSprite returns the stored Sprite itself, not a copy.
    /// </summary>
    public class SpriteAtlas : Object
    {
        [SerializeField] private List<Sprite> m_Sprites = new List<Sprite>();

        /// <summary>The sprite of that name, or null if the atlas has none.</summary>
        public Sprite GetSprite(string name)
        {
            if (m_Sprites == null)
            {
                return null;
            }
            foreach (Sprite sprite in m_Sprites)
            {
                if (sprite != null && sprite.name == name)
                {
                    return sprite;
                }
            }
            return null;
        }
    }
}
