// Stand-in for Unity's Sprite: a blank placeholder that carries its name; written for this project, not the engine's code.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        /// <summary>Made by the asset store and the sprite atlas stand-in.</summary>
        internal Sprite()
        {
        }
    }
}
