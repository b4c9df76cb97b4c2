// Stand-in for Unity's Material: a shader reference with a bag of named properties and keywords; written for this project, not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps float, int, colour and texture values in dictionaries keyed by name, copies them when
    /// built from another material, and holds each keyword once. In this stub, HasProperty knows
    /// only names that have been set, starting with a white _Color, unlike Unity, which asks the
    /// shader. SetTexture and GetTexture are also private here, while Unity's are public.
    /// </summary>
    public class Material : Object
    {
        private const string ColorProperty = "_Color";

        [SerializeField] private Shader m_Shader;
        [SerializeField] private int m_CustomRenderQueue = -1;
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        private List<string> m_Keywords = new List<string>();

        /// <summary>The renderer that made this material as its own copy (Renderer.material), if any.</summary>
        [NonSerialized] internal Renderer m_InstanceOwner;

        /// <summary>A placeholder material, as the asset store creates for a catalog entry.</summary>
        internal Material()
        {
            m_Colors[ColorProperty] = Color.white;
        }

        public Material(Shader shader) : this()
        {
            if (shader == null)
            {
                throw new ArgumentNullException("shader", "Creating a material requires a shader.");
            }
            m_Shader = shader;
            name = "";
        }

        public Material(Material source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source", "Creating a material requires a source material.");
            }
            m_Shader = source.m_Shader;
            m_CustomRenderQueue = source.m_CustomRenderQueue;
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Keywords = new List<string>(source.m_Keywords);
            name = source.name;
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        public Color color
        {
            get { return GetColor(ColorProperty); }
            set { SetColor(ColorProperty, value); }
        }

        /// <summary>-1 (the default) means the shader's queue, 2000 (Geometry) on the stand-in.</summary>
        public int renderQueue
        {
            get { return m_CustomRenderQueue >= 0 ? m_CustomRenderQueue : 2000; }
            set { m_CustomRenderQueue = value; }
        }

        public bool HasProperty(string name)
        {
            return name != null && (m_Floats.ContainsKey(name) || m_Colors.ContainsKey(name) || m_Textures.ContainsKey(name));
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return m_Floats.TryGetValue(name, out value) ? value : 0f;
        }

        /// <summary>Ints are kept as floats, as the engine does.</summary>
        public void SetInt(string name, int value)
        {
            m_Floats[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }

        public Color GetColor(string name)
        {
            Color value;
            return m_Colors.TryGetValue(name, out value) ? value : new Color(0f, 0f, 0f, 0f);
        }

        private void SetTexture(string name, Texture value)
        {
            m_Textures[name] = value;
        }

        private Texture GetTexture(string name)
        {
            Texture value;
            return m_Textures.TryGetValue(name, out value) ? value : null;
        }

        public void EnableKeyword(string keyword)
        {
            if (!m_Keywords.Contains(keyword))
            {
                m_Keywords.Add(keyword);
            }
        }

        public void DisableKeyword(string keyword)
        {
            m_Keywords.Remove(keyword);
        }
    }
}
