// Stand-in for Unity's RectTransform (anchors, size, anchored position over the local position); written for this project, not the engine's code.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Stores the anchors, pivot and sizeDelta as plain fields and works out everything else on
    /// each read. The rect takes sizeDelta plus the parent rect's span between the anchors.
    /// anchoredPosition is localPosition minus the anchor point, found by lerping the anchors with
    /// the pivot inside the parent rect; that point is zero when the parent is not a RectTransform.
    /// Setting an anchor keeps anchoredPosition and moves localPosition instead.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { Vector2 a = anchoredPosition; m_AnchorMin = value; anchoredPosition = a; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { Vector2 a = anchoredPosition; m_AnchorMax = value; anchoredPosition = a; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        /// <summary>The local position of the point the anchors give inside the parent's rect.</summary>
        private Vector2 AnchorReference()
        {
            RectTransform parentRect = parent as RectTransform;
            if (parentRect == null)
            {
                return Vector2.zero;
            }
            Rect r = parentRect.rect;
            Vector2 anchor = new Vector2(
                Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x),
                Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
            return new Vector2(r.x + r.width * anchor.x, r.y + r.height * anchor.y);
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 reference = AnchorReference();
                return new Vector2(m_LocalPosition.x - reference.x, m_LocalPosition.y - reference.y);
            }
            set
            {
                Vector2 reference = AnchorReference();
                localPosition = new Vector3(value.x + reference.x, value.y + reference.y, m_LocalPosition.z);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 parentSize = Vector2.zero;
                if (parent is RectTransform parentRect)
                {
                    Rect pr = parentRect.rect;
                    parentSize = new Vector2(pr.width, pr.height);
                }
                float width = m_SizeDelta.x + parentSize.x * (m_AnchorMax.x - m_AnchorMin.x);
                float height = m_SizeDelta.y + parentSize.y * (m_AnchorMax.y - m_AnchorMin.y);
                return new Rect(-m_Pivot.x * width, -m_Pivot.y * height, width, height);
            }
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }

        internal override void OnParentChanged(bool worldPositionStays)
        {
        }
    }
}
