// Stand-in for Unity's UnityEngine.UI layout components (LayoutElement, layout groups, LayoutRebuilder); written for this project, not the engine's code.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>The sizes a layout group would use for this object; -1 means not set. Nothing is laid out.</summary>
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private float m_PreferredHeight = -1f;

        protected LayoutElement()
        {
        }

        public virtual float preferredHeight
        {
            get { return m_PreferredHeight; }
            set { m_PreferredHeight = value; }
        }
    }

    /// <summary>Base of the layout groups; children are not moved.</summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        protected LayoutGroup()
        {
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        protected HorizontalOrVerticalLayoutGroup()
        {
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected HorizontalLayoutGroup()
        {
        }
    }

    public class LayoutRebuilder
    {
        private LayoutRebuilder()
        {
        }

        /// <summary>Lays out the rect and its children at once in the engine; nothing is laid out here.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
