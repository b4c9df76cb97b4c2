// Stand-in for Unity's UnityEngine.UI.Graphic and MaskableGraphic; written for this project, not the engine's code.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Base of the drawable UI components; it draws nothing and keeps its colour, material and
    /// raycast flag.
    /// </summary>
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        protected Graphic()
        {
        }

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        private static Material s_DefaultGraphicMaterial;

        /// <summary>The material every graphic without its own shares (one placeholder material).</summary>
        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultGraphicMaterial == null)
                {
                    s_DefaultGraphicMaterial = new Material { name = "Default UI Material" };
                }
                return s_DefaultGraphicMaterial;
            }
        }

        /// <summary>The material set on the component, or the shared default one when none was set.</summary>
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
            set { m_Material = value; }
        }

        /// <summary>The RectTransform of the object, or null if it has a plain Transform.</summary>
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>The first active and enabled Canvas on the object or its parents.</summary>
        public Canvas canvas
        {
            get
            {
                foreach (Canvas c in GetComponentsInParent<Canvas>())
                {
                    if (c != null && c.isActiveAndEnabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        /// <summary>Resizes to the content's own size in the engine; nothing to measure here, so it does nothing.</summary>
        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        protected MaskableGraphic()
        {
        }
    }
}
