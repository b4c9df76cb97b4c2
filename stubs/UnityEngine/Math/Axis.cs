// Stand-in for Unity's Animations.Axis (math); written for this project, not the engine's code.
using System;

namespace UnityEngine.Animations
{
    /// <summary>A set of the X, Y and Z axes.</summary>
    [Flags]
    public enum Axis
    {
        None = 0,
        X = 1,
        Y = 2,
        Z = 4,
    }
}
