// Stand-in for Unity's Mesh and MeshFilter: vertex data kept as set, nothing drawn; written for this project, not the engine's code.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector2[] m_UV = new Vector2[0];
        private int[] m_Triangles = new int[0];
        private Bounds m_Bounds;

        /// <summary>The mesh filter that made this mesh as its own copy (MeshFilter.mesh), if any.</summary>
        [NonSerialized] internal MeshFilter m_InstanceOwner;

        public Mesh()
        {
        }

        internal Mesh(Mesh source)
        {
            m_Vertices = (Vector3[])source.m_Vertices.Clone();
            m_Normals = (Vector3[])source.m_Normals.Clone();
            m_UV = (Vector2[])source.m_UV.Clone();
            m_Triangles = (int[])source.m_Triangles.Clone();
            m_Bounds = source.m_Bounds;
            name = source.name;
        }

        /// <summary>Arrays are copied in and out, as the engine does.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
            set { m_Normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_UV.Clone(); }
            set { m_UV = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        /// <summary>Refuses indices past the vertices and recalculates the bounds, as the engine does.</summary>
        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set
            {
                int[] indices = value ?? new int[0];
                foreach (int index in indices)
                {
                    if (index < 0 || index >= m_Vertices.Length)
                    {
                        Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + indices.Length + ", VertexCount: " + m_Vertices.Length);
                        return;
                    }
                }
                if (indices.Length % 3 != 0)
                {
                    Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                    return;
                }
                m_Triangles = (int[])indices.Clone();
                RecalculateBounds();
            }
        }

        public Bounds bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            for (int i = 1; i < m_Vertices.Length; i++)
            {
                b.Encapsulate(m_Vertices[i]);
            }
            m_Bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        /// <summary>This filter's own mesh: a copy of the shared mesh made on first use, or a new empty mesh when there is none.</summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                    m_Mesh.m_InstanceOwner = this;
                }
                else if (!ReferenceEquals(m_Mesh.m_InstanceOwner, this))
                {
                    Mesh copy = new Mesh(m_Mesh);
                    copy.name = m_Mesh.name + " Instance";
                    copy.m_InstanceOwner = this;
                    m_Mesh = copy;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }
    }
}
