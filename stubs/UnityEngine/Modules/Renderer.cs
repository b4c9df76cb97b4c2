// Stand-in for Unity's Renderer and its kinds (mesh, skinned mesh, sprite, line, trail, particle): materials and settings kept, nothing drawn; written for this project, not the engine's code.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [SerializeField] private bool m_ReceiveShadows = true;
        [SerializeField] private ShadowCastingMode m_CastShadows = ShadowCastingMode.On;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool receiveShadows
        {
            get { return m_ReceiveShadows; }
            set { m_ReceiveShadows = value; }
        }

        public ShadowCastingMode shadowCastingMode
        {
            get { return m_CastShadows; }
            set { m_CastShadows = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length == 0 ? null : m_Materials[0]; }
            set { SetFirst(value); }
        }

        /// <summary>The first material as this renderer's own copy, made on first use (null when there is none).</summary>
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0 || m_Materials[0] == null)
                {
                    return null;
                }
                m_Materials[0] = OwnCopy(m_Materials[0]);
                return m_Materials[0];
            }
            set { SetFirst(value); }
        }

        /// <summary>All materials as this renderer's own copies; a new array on each call.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    if (m_Materials[i] != null)
                    {
                        m_Materials[i] = OwnCopy(m_Materials[i]);
                    }
                }
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        private void SetFirst(Material value)
        {
            if (m_Materials.Length == 0)
            {
                m_Materials = new Material[1];
            }
            m_Materials[0] = value;
        }

        private Material OwnCopy(Material shared)
        {
            if (ReferenceEquals(shared.m_InstanceOwner, this))
            {
                return shared;
            }
            Material copy = new Material(shared);
            copy.name = shared.name + " (Instance)";
            copy.m_InstanceOwner = this;
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] private Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
    }

    public sealed class TrailRenderer : Renderer
    {
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        [SerializeField] private float m_LengthScale = 2f;

        public float lengthScale
        {
            get { return m_LengthScale; }
            set { m_LengthScale = value; }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] private List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, new Vector3(0f, 0f, 1f) };
        [SerializeField] private float m_StartWidth = 1f;
        [SerializeField] private float m_EndWidth = 1f;
        [SerializeField] private bool m_Loop;

        public int positionCount
        {
            get { return m_Positions.Count; }
            set
            {
                int count = value < 0 ? 0 : value;
                while (m_Positions.Count > count)
                {
                    m_Positions.RemoveAt(m_Positions.Count - 1);
                }
                while (m_Positions.Count < count)
                {
                    m_Positions.Add(Vector3.zero);
                }
            }
        }

        public float startWidth
        {
            get { return m_StartWidth; }
            set { m_StartWidth = value; }
        }

        public float endWidth
        {
            get { return m_EndWidth; }
            set { m_EndWidth = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        /// <summary>An index past positionCount is refused with an error, as the engine does.</summary>
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Count)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= m_Positions.Count)
            {
                Debug.LogError("LineRenderer.GetPosition index out of bounds!");
                return Vector3.zero;
            }
            return m_Positions[index];
        }

        /// <summary>Sets the first positionCount positions from the array, as the engine does.</summary>
        public void SetPositions(Vector3[] positions)
        {
            int count = System.Math.Min(positions.Length, m_Positions.Count);
            for (int i = 0; i < count; i++)
            {
                m_Positions[i] = positions[i];
            }
        }
    }
}
