// Stand-in for Unity's Physics queries, RaycastHit and Collision: the queries wait for physics support; written for this project, not the engine's code.
using System;

namespace UnityEngine
{
    public struct RaycastHit
    {
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Distance;
        private Collider m_Collider;

        public Vector3 point
        {
            get { return m_Point; }
            set { m_Point = value; }
        }

        public Vector3 normal
        {
            get { return m_Normal; }
            set { m_Normal = value; }
        }

        public float distance
        {
            get { return m_Distance; }
            set { m_Distance = value; }
        }

        public Collider collider
        {
            get { return m_Collider; }
            internal set { m_Collider = value; }
        }

        /// <summary>The transform of the hit collider's rigidbody when it has one, else of the collider.</summary>
        public Transform transform
        {
            get
            {
                if (m_Collider == null)
                {
                    return null;
                }
                Rigidbody body = m_Collider.attachedRigidbody;
                return body != null ? body.transform : m_Collider.transform;
            }
        }
    }

    public class Collision
    {
        private readonly Collider m_Collider;

        internal Collision(Collider collider)
        {
            m_Collider = collider;
        }

        public Collider collider
        {
            get { return m_Collider; }
        }

        public Transform transform
        {
            get { return m_Collider == null ? null : m_Collider.transform; }
        }

        public GameObject gameObject
        {
            get { return m_Collider == null ? null : m_Collider.gameObject; }
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            throw new NotSupportedException("Physics.Raycast comes with physics support");
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            throw new NotSupportedException("Physics.Raycast comes with physics support");
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            throw new NotSupportedException("Physics.RaycastAll comes with physics support");
        }

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            throw new NotSupportedException("Physics.RaycastNonAlloc comes with physics support");
        }

        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            throw new NotSupportedException("Physics.SphereCastNonAlloc comes with physics support");
        }

        public static int BoxCastNonAlloc(Vector3 center, Vector3 halfExtents, Vector3 direction, RaycastHit[] results, Quaternion orientation, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            throw new NotSupportedException("Physics.BoxCastNonAlloc comes with physics support");
        }

        public static int CapsuleCastNonAlloc(Vector3 point1, Vector3 point2, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            throw new NotSupportedException("Physics.CapsuleCastNonAlloc comes with physics support");
        }

        /// <summary>The stand-in reads transforms directly, so there is nothing to sync.</summary>
        public static void SyncTransforms()
        {
        }
    }
}
