using UnityEngine;

namespace LY
{
    /// <summary>
    /// Small helpers shared by gameplay and editor scripts: hierarchy lookups, a cubic Bezier, a
    /// smooth easing and a transparent colour.
    /// </summary>
    public static class GameFunction
    {
        /// <summary>
        /// White with zero alpha: lerping a colour towards it fades the colour out.
        /// </summary>
        public static Color Transparent
        {
            get { return new Color(1f, 1f, 1f, 0f); }
        }

        /// <summary>
        /// The first object named name in go's hierarchy, go itself included, searched depth first
        /// through active and inactive children; null when there is none.
        /// </summary>
        public static GameObject GetGameObjectInChildrenByName(this GameObject go, string name)
        {
            if (go.name == name)
            {
                return go;
            }
            foreach (Transform child in go.transform)
            {
                GameObject found = GetGameObjectInChildrenByName(child.gameObject, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The point at t (0..1) on the cubic Bezier curve from p0 to p1 whose first control point
        /// c1 pulls the start and whose second control point c2 pulls the end.
        /// </summary>
        public static Vector3 BezierLine(Vector3 p0, Vector3 p1, Vector3 c1, Vector3 c2, float t)
        {
            float u = 1f - t;
            return u * u * u * p0 + 3f * u * u * t * c1 + 3f * u * t * t * c2 + t * t * t * p1;
        }

        /// <summary>
        /// Whether child is parent itself or lies anywhere below it in the hierarchy.
        /// </summary>
        public static bool IsContainObject(Transform parent, Transform child)
        {
            for (Transform t = child; t != null; t = t.parent)
            {
                if (t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Smoothstep easing 3t² - 2t³: slow at both ends, 0 at t = 0, 0.5 at t = 0.5 and 1 at
        /// t = 1.
        /// </summary>
        public static float smoothLerp(this float t)
        {
            return t * t * (3f - 2f * t);
        }
    }
}
