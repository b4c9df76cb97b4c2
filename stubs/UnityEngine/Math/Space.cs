// Stand-in for Unity's Space (math); written for this project, not the engine's code.
namespace UnityEngine
{
    /// <summary>The frame a Transform operation works in.</summary>
    public enum Space
    {
        World = 0,
        Self = 1,
    }
}
