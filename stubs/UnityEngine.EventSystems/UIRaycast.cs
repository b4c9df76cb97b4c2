// The event system stand-in's hit test of the UI: the graphics under a screen point, as the
// canvases' GraphicRaycasters would find them. Not part of Unity's API; written for this project.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
    internal static class UIRaycast
    {
        /// <summary>
        /// The raycast-target graphics whose rect holds the point, seen through their canvas's
        /// camera (none for an overlay canvas or a camera canvas without one), topmost first: by the
        /// sorting layer and order of the canvas that sorts them, then drawn later (further down
        /// the hierarchy) first. A graphic is passed over where a CanvasGroup above it blocks
        /// raycasts, an enabled Mask above it does not hold the point, or an ICanvasRaycastFilter
        /// on it or above it turns the point down.
        /// </summary>
        internal static void Graphics(Vector2 position, List<RaycastResult> results)
        {
            List<(RaycastResult hit, int layer, int order)> found = new List<(RaycastResult, int, int)>();
            foreach (GraphicRaycaster raycaster in Object.FindObjectsOfType<GraphicRaycaster>())
            {
                Canvas canvas = raycaster.GetComponent<Canvas>();
                if (canvas == null || !canvas.isActiveAndEnabled)
                {
                    continue;
                }
                Camera camera = Root(canvas).renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
                if (camera != null && !camera.pixelRect.Contains(position))
                {
                    continue;
                }
                int depth = 0;
                Walk(canvas.transform, canvas, raycaster, camera, position, ref depth, found);
            }
            found.Sort((x, y) => x.layer != y.layer ? y.layer.CompareTo(x.layer)
                : x.order != y.order ? y.order.CompareTo(x.order)
                : y.hit.depth.CompareTo(x.hit.depth));
            foreach ((RaycastResult hit, int layer, int order) in found)
            {
                RaycastResult result = hit;
                result.index = results.Count;
                results.Add(result);
            }
        }

        /// <summary>Graphics of the canvas in drawing order; a nested canvas with its own raycaster is left to it.</summary>
        private static void Walk(Transform t, Canvas canvas, GraphicRaycaster raycaster, Camera camera, Vector2 position, ref int depth, List<(RaycastResult, int, int)> found)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            // A disabled canvas draws nothing, so nothing under it takes the pointer.
            Canvas own = t.GetComponent<Canvas>();
            if (own != null && !own.enabled)
            {
                return;
            }
            if (t != canvas.transform && t.GetComponent<Canvas>() != null && t.GetComponent<GraphicRaycaster>() != null)
            {
                return;
            }
            foreach (Graphic graphic in t.GetComponents<Graphic>())
            {
                depth++;
                if (!graphic.isActiveAndEnabled || !graphic.raycastTarget || graphic.rectTransform == null
                    || !RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, position, camera)
                    || !Accepts(graphic.transform, position, camera, out Canvas sorting))
                {
                    continue;
                }
                RaycastResult hit = new RaycastResult
                {
                    gameObject = graphic.gameObject,
                    module = raycaster,
                    depth = depth,
                    screenPosition = position
                };
                int layer = Settings.Project.sortingLayers.IndexOf(sorting.sortingLayerName);
                found.Add((hit, layer < 0 ? 0 : layer, sorting.sortingOrder));
            }
            foreach (Transform child in t)
            {
                Walk(child, canvas, raycaster, camera, position, ref depth, found);
            }
        }

        /// <summary>
        /// Goes up from the graphic to the canvas that sorts it (the first that overrides sorting,
        /// else the root), checking the groups, masks and filters on the way.
        /// </summary>
        private static bool Accepts(Transform from, Vector2 position, Camera camera, out Canvas sorting)
        {
            sorting = null;
            for (Transform t = from; t != null; t = t.parent)
            {
                foreach (Component c in t.GetComponents<Component>())
                {
                    Behaviour behaviour = c as Behaviour;
                    if (behaviour != null && !behaviour.enabled)
                    {
                        continue;
                    }
                    if (c is CanvasGroup group && !group.blocksRaycasts)
                    {
                        return false;
                    }
                    if (c is Mask && t is RectTransform maskRect && !RectTransformUtility.RectangleContainsScreenPoint(maskRect, position, camera))
                    {
                        return false;
                    }
                    if (c is ICanvasRaycastFilter filter && !filter.IsRaycastLocationValid(position, camera))
                    {
                        return false;
                    }
                    if (c is Canvas canvas)
                    {
                        sorting = canvas;
                    }
                }
                if (sorting != null && sorting.overrideSorting)
                {
                    return true;
                }
            }
            return sorting != null;
        }

        private static Canvas Root(Canvas canvas)
        {
            Canvas root = canvas;
            for (Transform t = canvas.transform.parent; t != null; t = t.parent)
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
}
