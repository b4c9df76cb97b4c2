// Stand-in for Unity's Physics queries, RaycastHit and Collision: casts against the live colliders (StandIn.PhysicsWorld); written for this project, not the engine's code.
using System.Collections.Generic;
using StandIn;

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

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>The nearest hit of the ray, triggers included; colliders the ray starts inside are not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = PhysicsWorld.Cast(ConvexShape.Sphere(origin, 0f), direction, maxDistance, layerMask, true);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>Every hit of the ray, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return PhysicsWorld.Cast(ConvexShape.Sphere(origin, 0f), direction, maxDistance, layerMask, true).ToArray();
        }

        /// <summary>The hits of the ray, nearest first, as many as results holds; returns how many.</summary>
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return PhysicsWorld.Fill(PhysicsWorld.Cast(ConvexShape.Sphere(origin, 0f), direction, maxDistance, layerMask, true), results);
        }

        /// <summary>
        /// The colliders a sphere meets as it moves along direction, nearest first, as many as
        /// results holds. Those it overlaps at the start come at distance 0 with a zero point and
        /// the normal against the direction.
        /// </summary>
        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return PhysicsWorld.Fill(PhysicsWorld.Cast(ConvexShape.Sphere(origin, radius), direction, maxDistance, layerMask, false), results);
        }

        /// <summary>As SphereCastNonAlloc, for a box of the given half size and orientation.</summary>
        public static int BoxCastNonAlloc(Vector3 center, Vector3 halfExtents, Vector3 direction, RaycastHit[] results, Quaternion orientation, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            ConvexShape box = ConvexShape.Box(center, orientation * new Vector3(halfExtents.x, 0f, 0f), orientation * new Vector3(0f, halfExtents.y, 0f), orientation * new Vector3(0f, 0f, halfExtents.z));
            return PhysicsWorld.Fill(PhysicsWorld.Cast(box, direction, maxDistance, layerMask, false), results);
        }

        /// <summary>As SphereCastNonAlloc, for the capsule around the segment point1-point2.</summary>
        public static int CapsuleCastNonAlloc(Vector3 point1, Vector3 point2, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return PhysicsWorld.Fill(PhysicsWorld.Cast(ConvexShape.Capsule(point1, point2, radius), direction, maxDistance, layerMask, false), results);
        }

        /// <summary>The stand-in reads transforms directly, so there is nothing to sync.</summary>
        public static void SyncTransforms()
        {
        }
    }
}
