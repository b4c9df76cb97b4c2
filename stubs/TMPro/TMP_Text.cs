// Stand-in for TextMesh Pro's TMP_Text and TextMeshProUGUI; written for this project, not the engine's code.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>A TextMesh Pro text; it keeps its string, font and size and lays nothing out.</summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected float m_fontSize = 36f;

        protected TMP_Text()
        {
        }

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set { m_fontAsset = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
        protected TextMeshProUGUI()
        {
        }
    }
}
