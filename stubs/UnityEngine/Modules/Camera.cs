// Stand-in for Unity's Camera: its settings kept on a 1920x1080 screen; the projection waits for camera support; written for this project, not the engine's code.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private float m_FarClipPlane = 1000f;
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private int m_CullingMask = -1;
        [SerializeField] private float m_Depth;
        [SerializeField] private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] private RenderTexture m_TargetTexture;
        [SerializeField] private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>0 while the aspect follows the pixel size; set by the aspect setter.</summary>
        [NonSerialized] private float m_Aspect;

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.gameObject.activeInHierarchy && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        public float nearClipPlane
        {
            get { return m_NearClipPlane; }
            set { m_NearClipPlane = value; }
        }

        public float farClipPlane
        {
            get { return m_FarClipPlane; }
            set { m_FarClipPlane = value; }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public int cullingMask
        {
            get { return m_CullingMask; }
            set { m_CullingMask = value; }
        }

        public float depth
        {
            get { return m_Depth; }
            set { m_Depth = value; }
        }

        public CameraClearFlags clearFlags
        {
            get { return m_ClearFlags; }
            set { m_ClearFlags = value; }
        }

        public RenderTexture targetTexture
        {
            get { return m_TargetTexture; }
            set { m_TargetTexture = value; }
        }

        /// <summary>The viewport rectangle in normalized screen coordinates.</summary>
        public Rect rect
        {
            get { return m_Rect; }
            set { m_Rect = value; }
        }

        /// <summary>The target texture's width when it has one, else the screen's share of the viewport.</summary>
        public int pixelWidth
        {
            get
            {
                if (m_TargetTexture != null && m_TargetTexture.width > 0)
                {
                    return m_TargetTexture.width;
                }
                return (int)Math.Round(Screen.width * m_Rect.width);
            }
        }

        public int pixelHeight
        {
            get
            {
                if (m_TargetTexture != null && m_TargetTexture.height > 0)
                {
                    return m_TargetTexture.height;
                }
                return (int)Math.Round(Screen.height * m_Rect.height);
            }
        }

        /// <summary>Width over height of the pixel size (1920/1080) unless set.</summary>
        public float aspect
        {
            get
            {
                if (m_Aspect > 0f)
                {
                    return m_Aspect;
                }
                int height = pixelHeight;
                return height == 0 ? 0f : (float)pixelWidth / height;
            }
            set { m_Aspect = value; }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            throw new NotSupportedException("Camera.ScreenPointToRay comes with camera support");
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            throw new NotSupportedException("Camera.WorldToScreenPoint comes with camera support");
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            throw new NotSupportedException("Camera.WorldToViewportPoint comes with camera support");
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            throw new NotSupportedException("Camera.ViewportToWorldPoint comes with camera support");
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            throw new NotSupportedException("Camera.ScreenToWorldPoint comes with camera support");
        }
    }
}
