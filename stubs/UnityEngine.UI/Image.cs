// Stand-in for Unity's UnityEngine.UI.Image and RawImage; written for this project, not the engine's code.

namespace UnityEngine.UI
{
    /// <summary>Shows a sprite; here it keeps the sprite, the image type and the fill amount.</summary>
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private float m_FillAmount = 1f;

        protected Image()
        {
        }

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Type type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        /// <summary>How much of a Filled image shows, clamped to 0..1.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = value < 0f ? 0f : value > 1f ? 1f : value; }
        }
    }

    /// <summary>Shows a texture; here it keeps the texture.</summary>
    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        protected RawImage()
        {
        }

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }
    }
}
