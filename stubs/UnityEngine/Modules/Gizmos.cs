// Stand-in for Unity's Gizmos: the state the editor drawing code sets, nothing drawn; written for this project, not the engine's code.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
