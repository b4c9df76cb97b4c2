// Stand-in for Unity's RectTransformUtility: the screen conversions wait for the camera projection; written for this project, not the engine's code.
using System;

namespace UnityEngine
{
    public sealed class RectTransformUtility
    {
        private RectTransformUtility()
        {
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            throw new NotSupportedException("RectTransformUtility.ScreenPointToLocalPointInRectangle comes with camera support");
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            throw new NotSupportedException("RectTransformUtility.ScreenPointToWorldPointInRectangle comes with camera support");
        }
    }
}
