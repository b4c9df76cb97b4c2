// Stand-in for Unity's Texture, Texture2D and RenderTexture: blank placeholders with a size; written for this project, not the engine's code.
namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] private int m_Width;
        [SerializeField] private int m_Height;

        internal Texture()
        {
        }

        /// <summary>0 unless the asset's catalog entry gives a "width".</summary>
        public int width
        {
            get { return m_Width; }
        }

        /// <summary>0 unless the asset's catalog entry gives a "height".</summary>
        public int height
        {
            get { return m_Height; }
        }
    }

    public class Texture2D : Texture
    {
        internal Texture2D()
        {
        }
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture()
        {
        }
    }
}
