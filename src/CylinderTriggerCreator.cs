/*
 * Approximates a cylindrical trigger with boxCount thin boxes rotated about one axis.
 * CalculateParameter turns radius, boxCount and direction into a rotation step and a box size.
 * Awake uses these to create child trigger boxes, each with a StaticColliderTrigger carrying
 * isDamageTrigger. OnDrawGizmos recomputes the same values to preview the boxes outside play mode.
 */
using UnityEngine;
using UnityEngine.Animations;

public class CylinderTriggerCreator : MonoBehaviour
{
    [SerializeField] private Vector3 center = Vector3.zero;
    [SerializeField, Range(3, 20)] private int boxCount = 4;
    [SerializeField] private float radius = 0.5f;
    [SerializeField] private float height = 1f;
    [SerializeField] Axis direction = Axis.Y;
    [SerializeField] private bool isDamageTrigger;

    private float theta;
    private Vector3 size;
    private Vector3 axis;

    private void Awake()
    {
        CalculateParameter();

        Quaternion rotation = Quaternion.identity;
        for (int i = 0; i < boxCount; i++)
        {
            // The rotation grows before the first box is made, so box i sits at (i+1)*theta; the
            // last box lands on 180°, which for a box matches 0°.
            rotation *= Quaternion.AngleAxis(theta, axis);

            BoxCollider box = new GameObject("CylinderCollider").AddComponent<BoxCollider>();
            box.transform.SetParent(transform);
            box.transform.localPosition = center;
            box.transform.localRotation = rotation;
            // Dividing by lossyScale cancels inherited scale, so the box keeps the computed world
            // size.
            box.size = size.Divide(box.transform.lossyScale);
            box.isTrigger = true;
            box.gameObject.AddComponent<StaticColliderTrigger>().isDamageTrigger = isDamageTrigger;
        }
    }

    private void CalculateParameter()
    {
        // Spreading the boxes over 180° covers the full circle, since each box is symmetric about
        // its centre.
        theta = 180f / boxCount;

        float radius2 = Mathf.Pow(radius, 2);
        // width is the chord of angle theta, and depth is chosen so that width² + depth² equals
        // the diameter², which puts each box's corners on the circle. Example: radius 0.5 and
        // boxCount 4 give theta 45, width ≈ 0.383 and depth ≈ 0.924.
        float width = Mathf.Sqrt(2f * radius2 * (1 - Mathf.Cos(theta * Mathf.Deg2Rad)));
        float depth = Mathf.Sqrt(4f * radius2 - Mathf.Pow(width, 2));

        // height lies along the chosen axis; width and depth lie across it.
        switch (direction)
        {
            case Axis.X:
                axis = Vector3.right;
                size = new Vector3(height, width, depth);
                break;
            case Axis.Z:
                axis = Vector3.forward;
                size = new Vector3(depth, width, height);
                break;
            default:
                axis = Vector3.up;
                size = new Vector3(width, height, depth);
                break;
        }
    }

    private void OnDrawGizmos()
    {
        if (Application.isPlaying)
            return;
        CalculateParameter();

        Gizmos.color = Color.yellow;
        Gizmos.matrix = Matrix4x4.TRS(transform.position + center, transform.rotation, Vector3.one);

        for (int i = 0; i < boxCount; i++)
        {
            Gizmos.matrix *= Matrix4x4.Rotate(Quaternion.AngleAxis(theta, axis));
            Gizmos.DrawWireCube(Vector3.zero, size);
        }
    }
}
