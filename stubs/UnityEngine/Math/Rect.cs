// Stand-in for Unity's Rect (math); written for this project, not the engine's code.
using System;

namespace UnityEngine
{
    /// <summary>A 2D rectangle given by its minimum corner (x, y) and its width and height.</summary>
    [Serializable]
    public struct Rect
    {
        private float m_XMin;
        private float m_YMin;
        private float m_Width;
        private float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_XMin = x;
            m_YMin = y;
            m_Width = width;
            m_Height = height;
        }

        public float x
        {
            get { return m_XMin; }
        }

        public float y
        {
            get { return m_YMin; }
        }

        public float width
        {
            get { return m_Width; }
        }

        public float height
        {
            get { return m_Height; }
        }

        public float xMin
        {
            get { return m_XMin; }
        }

        public float yMin
        {
            get { return m_YMin; }
        }

        public float xMax
        {
            get { return m_XMin + m_Width; }
        }

        public float yMax
        {
            get { return m_YMin + m_Height; }
        }

        /// <summary>True if point is inside: min edges included, max edges excluded.</summary>
        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }
    }
}
