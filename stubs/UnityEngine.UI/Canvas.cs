// Stand-in for Unity's UnityEngine.UI canvas components (CanvasScaler, GraphicRaycaster, Mask, ICanvasRaycastFilter); written for this project, not the engine's code.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>How the canvas would scale with the screen; kept, not applied.</summary>
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight = 0,
            Expand = 1,
            Shrink = 2
        }

        [SerializeField] private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [SerializeField] protected ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        [SerializeField] protected float m_MatchWidthOrHeight;

        protected CanvasScaler()
        {
        }

        public ScaleMode uiScaleMode
        {
            get { return m_UiScaleMode; }
            set { m_UiScaleMode = value; }
        }

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set { m_ReferenceResolution = value; }
        }

        public ScreenMatchMode screenMatchMode
        {
            get { return m_ScreenMatchMode; }
            set { m_ScreenMatchMode = value; }
        }

        public float matchWidthOrHeight
        {
            get { return m_MatchWidthOrHeight; }
            set { m_MatchWidthOrHeight = value; }
        }
    }

    /// <summary>Marks a canvas whose graphics can be hit by the pointer; the hit test itself is the player's.</summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        protected GraphicRaycaster()
        {
        }
    }

    /// <summary>Clips children to this object's graphic in the engine; here only its enabled state counts.</summary>
    public class Mask : UIBehaviour
    {
        protected Mask()
        {
        }
    }

    /// <summary>Lets a component decide whether a pointer position hits its graphic.</summary>
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
