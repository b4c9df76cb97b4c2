// Stand-in for Unity's UnityEngine.UI.Text; written for this project, not the engine's code.

namespace UnityEngine.UI
{
    /// <summary>A legacy UI text; it keeps its string and font size.</summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private int m_FontSize = 14;

        protected Text()
        {
        }

        /// <summary>The text shown; null is stored as the empty string.</summary>
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }
    }
}
