// Stand-in for Unity's Camera: its settings kept on a 1920x1080 screen and the projection between world, viewport and screen; written for this project, not the engine's code.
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

        /// <summary>The camera's part of the screen (or of its target texture) in pixels.</summary>
        public Rect pixelRect
        {
            get
            {
                bool texture = m_TargetTexture != null && m_TargetTexture.width > 0 && m_TargetTexture.height > 0;
                float x = texture ? 0f : Screen.width * m_Rect.x;
                float y = texture ? 0f : Screen.height * m_Rect.y;
                return new Rect(x, y, pixelWidth, pixelHeight);
            }
        }

        /// <summary>
        /// The ray from the near plane through a screen point (pixels from the bottom left of the
        /// screen; z is ignored): from the camera's position outwards in perspective, along the
        /// camera's forward in orthographic.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 viewport = ScreenToViewport(pos);
            Vector3 origin = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, m_NearClipPlane));
            if (m_Orthographic)
            {
                return new Ray(origin, transform.forward);
            }
            Vector3 far = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, m_NearClipPlane + 1f));
            return new Ray(origin, far - origin);
        }

        /// <summary>The screen point in pixels, with z the distance in front of the camera along its forward.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            Rect pixels = pixelRect;
            return new Vector3(pixels.x + viewport.x * pixels.width, pixels.y + viewport.y * pixels.height, viewport.z);
        }

        /// <summary>
        /// The point in the camera's viewport ((0,0) bottom left, (1,1) top right), with z the
        /// distance in front of the camera along its forward.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfSizeAt(local.z);
            float x = half.x == 0f ? 0f : local.x / half.x;
            float y = half.y == 0f ? 0f : local.y / half.y;
            return new Vector3((x + 1f) * 0.5f, (y + 1f) * 0.5f, local.z);
        }

        /// <summary>The world point at the viewport position, z in front of the camera along its forward.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfSizeAt(position.z);
            Vector3 local = new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>The screen position in pixels as a viewport position; z is kept.</summary>
        private Vector3 ScreenToViewport(Vector3 position)
        {
            Rect pixels = pixelRect;
            float x = pixels.width == 0f ? 0f : (position.x - pixels.x) / pixels.width;
            float y = pixels.height == 0f ? 0f : (position.y - pixels.y) / pixels.height;
            return new Vector3(x, y, position.z);
        }

        /// <summary>
        /// Half the width and height of the view at the distance along the forward: fixed by the
        /// orthographic size, else growing with the distance by the vertical field of view.
        /// </summary>
        private Vector2 HalfSizeAt(float distance)
        {
            float halfHeight = m_Orthographic ? m_OrthographicSize : distance * (float)Math.Tan(m_FieldOfView * 0.5 * Math.PI / 180.0);
            return new Vector2(halfHeight * aspect, halfHeight);
        }
    }
}
