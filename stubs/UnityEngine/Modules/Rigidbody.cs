// Stand-in for Unity's Rigidbody and ForceMode: settings kept and forces turned into velocity, with no simulation; written for this project, not the engine's code.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private bool m_IsKinematic;
        [NonSerialized] private Vector3 m_Velocity;

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value; }
        }

        public bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        /// <summary>Kept as set and as forces change it; nothing moves the body.</summary>
        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        /// <summary>The velocity change the force makes: over one fixed step for Force and Acceleration, at once for Impulse and VelocityChange; none on a kinematic body.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic)
            {
                return;
            }
            float inverseMass = m_Mass > 0f ? 1f / m_Mass : 0f;
            switch (mode)
            {
                case ForceMode.Force:
                    m_Velocity += force * (Time.fixedDeltaTime * inverseMass);
                    break;
                case ForceMode.Acceleration:
                    m_Velocity += force * Time.fixedDeltaTime;
                    break;
                case ForceMode.Impulse:
                    m_Velocity += force * inverseMass;
                    break;
                default:
                    m_Velocity += force;
                    break;
            }
        }

        /// <summary>
        /// A force away from the explosion, falling off linearly to nothing at the radius (no falloff
        /// for radius 0), measured from the body's position; the upwards modifier lowers the point the
        /// direction is taken from.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 position = transform.position;
            float distance = Vector3.Distance(position, explosionPosition);
            if (explosionRadius > 0f && distance > explosionRadius)
            {
                return;
            }
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 direction = (position - from).normalized;
            float scale = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce(direction * (explosionForce * scale), mode);
        }
    }
}
