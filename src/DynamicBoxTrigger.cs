/*
 * Stretches a trigger box forward from this object over a number of tiles, cut short at the first
 * wall a ray hits. Each Update recomputes CastDistance, then resizes and recentres the BoxCollider
 * to match. The first ignoreGrid tiles are left out of the box, and offset pushes the box forward.
 * In edit mode, OnDrawGizmos sizes the collider from the raw tile counts as a preview.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class DynamicBoxTrigger : TriggerBase
{
    [SerializeField, Header("最远检测格数（负数为无限远）")]
    private int distance = 1;

    [SerializeField] private float offset = .5f;
    [SerializeField] private LayerMask wallLayers = 0;
    [SerializeField] private Vector2 colliderSize = Vector2.one;
    [SerializeField] private int ignoreGrid = 0;

    /// <summary>
    /// 考虑场景中墙壁后得出的真实距离
    /// </summary>
    public float CastDistance { get; private set; } = 0;

    private BoxCollider boxCollider;

    protected override void Awake()
    {
        base.Awake();
        boxCollider = GetComponent<BoxCollider>();
    }

    private void Update()
    {
        CalculateCastDistance();
        ResizeCollider();
    }

    public void CalculateCastDistance()
    {
        // A negative distance, or one over 1000, is capped at 1000 tiles. Example: distance 3,
        // tile size 2 and offset 0.5 give a 6.5-long ray; a wall hit 4 away yields 3.5, and no hit
        // yields 6.
        CastDistance = distance < 0 || distance > 1000 ? 1000 : distance;
        CastDistance *= GlobalInfos.Get<float>(TerrainAttribute.Size);
        CastDistance += offset;

        if (Physics.Raycast(transform.position, trapBase.transform.forward, out RaycastHit hitInfo, CastDistance, wallLayers))
        {
            CastDistance = Vector3.Distance(hitInfo.point, transform.position);
        }

        CastDistance -= offset;
    }

    private void ResizeCollider()
    {
        float tileSize = GlobalInfos.Get<float>(TerrainAttribute.Size);
        float ignoreLength = ignoreGrid * tileSize;
        float length = CastDistance - ignoreLength;
        boxCollider.size = new Vector3(colliderSize.x, colliderSize.y, length).Divide(transform.lossyScale);
        // The centre sits length/2 past offset+ignoreLength, so the box spans from
        // offset+ignoreLength to offset+CastDistance along forward.
        boxCollider.center = transform.InverseTransformPoint(transform.position + transform.forward * (length / 2 + offset + ignoreLength));
    }

    private void OnDrawGizmos()
    {
        if (Application.isPlaying)
            return;
        float length = distance - ignoreGrid < 0 || distance > 1000 ? 1000 : distance - ignoreGrid;

        if (boxCollider == null)
            boxCollider = GetComponent<BoxCollider>();
        boxCollider.size = new Vector3(colliderSize.x, colliderSize.y, length).Divide(transform.lossyScale);
        boxCollider.center = transform.InverseTransformPoint(transform.position + transform.forward * (length / 2 + offset + ignoreGrid));
    }
}
