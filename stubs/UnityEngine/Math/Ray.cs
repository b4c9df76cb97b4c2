// Stand-in for Unity's Ray (math); written for this project, not the engine's code.
using System;

namespace UnityEngine
{
    /// <summary>A half-line from origin along a unit direction.</summary>
    [Serializable]
    public struct Ray : IFormattable
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        /// <summary>direction is normalized.</summary>
        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin
        {
            get { return m_Origin; }
            set { m_Origin = value; }
        }

        /// <summary>Always of unit length (or zero); the setter normalizes.</summary>
        public Vector3 direction
        {
            get { return m_Direction; }
            set { m_Direction = value.normalized; }
        }

        /// <summary>The point distance units along the ray.</summary>
        public Vector3 GetPoint(float distance)
        {
            return m_Origin + m_Direction * distance;
        }

        public override string ToString()
        {
            return ToString(null, null);
        }

        public string ToString(string format)
        {
            return ToString(format, null);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            return "Origin: " + m_Origin.ToString(format, formatProvider) + ", Dir: "
                + m_Direction.ToString(format, formatProvider);
        }
    }
}
