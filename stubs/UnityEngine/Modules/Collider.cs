// Stand-in for Unity's 3D colliders (box, sphere, capsule) and Collider2D: shapes and world bounds, no solver; written for this project, not the engine's code.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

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
            Transform t = transform;
            Vector3 s = t.lossyScale;
            int axis = m_Direction < 0 || m_Direction > 2 ? 1 : m_Direction;
            float along = Math.Abs(axis == 0 ? s.x : axis == 1 ? s.y : s.z);
            float across = axis == 0 ? Math.Max(Math.Abs(s.y), Math.Abs(s.z))
                : axis == 1 ? Math.Max(Math.Abs(s.x), Math.Abs(s.z))
                : Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            float r = Math.Abs(m_Radius) * across;
            float halfSegment = Math.Max(Math.Abs(m_Height) * along * 0.5f - r, 0f);
            Vector3 localAxis = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
            Vector3 worldAxis = t.TransformDirection(localAxis);
            Vector3 c = t.TransformPoint(m_Center);
            Bounds b = new Bounds(c + worldAxis * halfSegment, Vector3.zero);
            b.Encapsulate(c - worldAxis * halfSegment);
            b.Expand(2f * r);
            return b;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool OverlapPoint(Vector2 point)
        {
            throw new NotSupportedException("Collider2D.OverlapPoint comes with physics support");
        }
    }
}
