/*
 * Holds one water mesh vertex with its position, an upward normal and a settable UV; a static
 * table lists four unit-square corner UVs.
 */
using UnityEngine;

public class WaterVertex : MonoBehaviour {
    private static Vector2[] uvGroup = new Vector2[] {
        new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0)
    };

    public Vector3 Vertex { get; set; }

    public Vector3 Normal { get; set; }

    public Vector2 UV { get; set; }

    public WaterVertex(float x, float y, float z, int index) {
        Vertex = new Vector3(x, y, z);
        Normal = Vector3.up;
    }
}
