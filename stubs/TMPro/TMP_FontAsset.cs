// Stand-in for TextMesh Pro's TMP_Asset and TMP_FontAsset; written for this project, not the engine's code.
using UnityEngine;

namespace TMPro
{
    public class TMP_Asset : ScriptableObject
    {
    }

    /// <summary>A font for TextMesh Pro texts; a placeholder that carries only its name.</summary>
    public class TMP_FontAsset : TMP_Asset
    {
    }
}
