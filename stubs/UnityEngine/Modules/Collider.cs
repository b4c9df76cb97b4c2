// Stand-in for Unity's 3D colliders (box, sphere, capsule) and 2D colliders: shapes in world space for the queries, triggers and world bounds, no solver; written for this project, not the engine's code.
using System;
using StandIn;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        /// <summary>The first collider hooks the physics stand-in into the player loop.</summary>
        static Collider()
        {
            PhysicsWorld.Hook();
        }

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        /// <summary>The rigidbody on this object or the nearest parent, or null.</summary>
        public Rigidbody attachedRigidbody
        {
            get { return gameObject == null ? null : GetComponentInParent<Rigidbody>(); }
        }

        /// <summary>
        /// The world-space box around the shape; empty (zero centre and size) while the collider is
        /// disabled or its object inactive, as in the engine.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                if (!m_Enabled || gameObject == null || !gameObject.activeInHierarchy)
                {
                    return new Bounds(Vector3.zero, Vector3.zero);
                }
                return WorldBounds();
            }
        }

        /// <summary>A collider of no known shape: a point at the transform.</summary>
        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        /// <summary>The shape in world space; false for a collider of no known shape, which nothing hits.</summary>
        internal virtual bool TryGetShape(out ConvexShape shape)
        {
            shape = default(ConvexShape);
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override Bounds WorldBounds()
        {
            Transform t = transform;
            Vector3 half = m_Size * 0.5f;
            Bounds b = new Bounds(t.TransformPoint(m_Center - half), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3(
                    (i & 1) == 0 ? -half.x : half.x,
                    (i & 2) == 0 ? -half.y : half.y,
                    (i & 4) == 0 ? -half.z : half.z);
                b.Encapsulate(t.TransformPoint(m_Center + corner));
            }
            return b;
        }

        /// <summary>The box's half axes through the transform's rotation and scale.</summary>
        internal override bool TryGetShape(out ConvexShape shape)
        {
            Transform t = transform;
            Vector3 half = m_Size * 0.5f;
            shape = ConvexShape.Box(t.TransformPoint(m_Center),
                t.TransformVector(new Vector3(half.x, 0f, 0f)),
                t.TransformVector(new Vector3(0f, half.y, 0f)),
                t.TransformVector(new Vector3(0f, 0f, half.z)));
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private float m_Radius = 0.5f;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        /// <summary>The radius scales with the largest axis of the lossy scale.</summary>
        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = Math.Abs(m_Radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return new Bounds(transform.TransformPoint(m_Center), Vector3.one * (2f * r));
        }

        internal override bool TryGetShape(out ConvexShape shape)
        {
            Bounds b = WorldBounds();
            shape = ConvexShape.Sphere(b.center, b.extents.x);
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;
        [SerializeField] private int m_Direction = 1;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        public float height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        /// <summary>The axis of the capsule: 0 = X, 1 = Y, 2 = Z.</summary>
        public int direction
        {
            get { return m_Direction; }
            set { m_Direction = value; }
        }

        /// <summary>
        /// The radius scales with the larger of the two cross axes of the lossy scale, the height with
        /// the capsule's own axis; the box holds both end spheres.
        /// </summary>
        internal override Bounds WorldBounds()
        {
            Segment(out Vector3 end0, out Vector3 end1, out float r);
            Bounds b = new Bounds(end0, Vector3.zero);
            b.Encapsulate(end1);
            b.Expand(2f * r);
            return b;
        }

        internal override bool TryGetShape(out ConvexShape shape)
        {
            Segment(out Vector3 end0, out Vector3 end1, out float r);
            shape = ConvexShape.Capsule(end0, end1, r);
            return true;
        }

        /// <summary>The world ends of the capsule's inner segment and its world radius.</summary>
        private void Segment(out Vector3 end0, out Vector3 end1, out float r)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            int axis = m_Direction < 0 || m_Direction > 2 ? 1 : m_Direction;
            float along = Math.Abs(axis == 0 ? s.x : axis == 1 ? s.y : s.z);
            float across = axis == 0 ? Math.Max(Math.Abs(s.y), Math.Abs(s.z))
                : axis == 1 ? Math.Max(Math.Abs(s.x), Math.Abs(s.z))
                : Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            r = Math.Abs(m_Radius) * across;
            float halfSegment = Math.Max(Math.Abs(m_Height) * along * 0.5f - r, 0f);
            Vector3 localAxis = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
            Vector3 worldAxis = t.TransformDirection(localAxis);
            Vector3 c = t.TransformPoint(m_Center);
            end0 = c + worldAxis * halfSegment;
            end1 = c - worldAxis * halfSegment;
        }
    }

    public class Collider2D : Behaviour
    {
        /// <summary>The first 2D collider hooks the mouse messages into the player loop.</summary>
        static Collider2D()
        {
            PhysicsWorld.Hook();
        }

        /// <summary>
        /// Whether the point (its x and y; 2D physics ignores z) lies in the shape, which must be
        /// enabled on an active object. A Collider2D of no known shape holds no point.
        /// </summary>
        public bool OverlapPoint(Vector2 point)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            return ContainsLocal(transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z)));
        }

        /// <summary>Whether a point in the collider's local space lies in the shape.</summary>
        internal virtual bool ContainsLocal(Vector3 local)
        {
            return false;
        }
    }
}
