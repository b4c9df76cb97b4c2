// Stand-in for Unity's Canvas, CanvasGroup and RenderMode: the settings the UI code sets and reads; written for this project, not the engine's code.
using System;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] private Camera m_Camera;
        [SerializeField] private string m_SortingLayerName = "Default";
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private bool m_OverrideSorting;

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value ?? "Default"; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public bool overrideSorting
        {
            get { return m_OverrideSorting; }
            set { m_OverrideSorting = value; }
        }

        /// <summary>
        /// The pixel rectangle of the root canvas: the screen for an overlay canvas, the camera's
        /// pixel size for a camera canvas (the screen when it has no camera).
        /// </summary>
        public Rect pixelRect
        {
            get
            {
                Canvas root = RootCanvas();
                if (root.m_RenderMode == RenderMode.WorldSpace)
                {
                    throw new NotSupportedException("Canvas.pixelRect of a world-space canvas comes with camera support");
                }
                if (root.m_RenderMode == RenderMode.ScreenSpaceCamera && root.m_Camera != null)
                {
                    return new Rect(0f, 0f, root.m_Camera.pixelWidth, root.m_Camera.pixelHeight);
                }
                return new Rect(0f, 0f, Screen.width, Screen.height);
            }
        }

        /// <summary>The outermost canvas above this one (itself when it has none): its mode holds for nested canvases.</summary>
        private Canvas RootCanvas()
        {
            Canvas root = this;
            for (Transform t = transform == null ? null : transform.parent; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null)
                {
                    root = c;
                }
            }
            return root;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }
    }
}
