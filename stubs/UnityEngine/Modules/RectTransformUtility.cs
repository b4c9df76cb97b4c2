// Stand-in for Unity's RectTransformUtility: screen points onto a rect's plane through the camera that draws it; written for this project, not the engine's code.
using StandIn;

namespace UnityEngine
{
    public sealed class RectTransformUtility
    {
        private RectTransformUtility()
        {
        }

        /// <summary>
        /// The point in the rect's local space where the ray through the screen point meets the
        /// rect's plane; cam is null for an overlay canvas, whose world space is the screen's.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 worldPoint))
            {
                return false;
            }
            localPoint = rect.InverseTransformPoint(worldPoint);
            return true;
        }

        /// <summary>
        /// The world point where the ray through the screen point meets the rect's plane; false
        /// when the ray runs along the plane or it lies behind the ray.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            Ray ray = cam == null
                ? new Ray(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - 1000f), Vector3.forward)
                : cam.ScreenPointToRay(screenPoint);
            if (!PhysicsWorld.RayMeetsPlane(ray, rect.rotation * Vector3.back, rect.position, out float distance))
            {
                return false;
            }
            worldPoint = ray.GetPoint(distance);
            return true;
        }

        /// <summary>Whether the screen point falls inside the rect, seen through the camera (null for an overlay canvas).</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);
        }
    }
}
