// Stand-in for UnityEngine.RectTransform: a Transform with anchors, pivot and size inside its parent's
// rectangle. anchoredPosition is the pivot's offset from the anchor reference point, kept in localPosition.
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        [NonSerialized] internal Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        [NonSerialized] internal Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        [NonSerialized] internal Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        [NonSerialized] internal Vector2 m_sizeDelta = new Vector2(100f, 100f);

        Rect ParentRect { get { return m_parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f); } }

        Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                Vector2 a = new Vector2(Mathf.Lerp(m_anchorMin.x, m_anchorMax.x, m_pivot.x), Mathf.Lerp(m_anchorMin.y, m_anchorMax.y, m_pivot.y));
                return new Vector2(pr.x + a.x * pr.width, pr.y + a.y * pr.height);
            }
        }

        public Vector2 anchoredPosition
        {
            get { Vector2 r = AnchorReference; return new Vector2(m_localPosition.x - r.x, m_localPosition.y - r.y); }
            set { Vector2 r = AnchorReference; m_localPosition = new Vector3(value.x + r.x, value.y + r.y, m_localPosition.z); }
        }

        public Vector2 anchorMin { get { return m_anchorMin; } set { Vector2 a = anchoredPosition; m_anchorMin = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get { return m_anchorMax; } set { Vector2 a = anchoredPosition; m_anchorMax = value; anchoredPosition = a; } }
        public Vector2 pivot { get { return m_pivot; } set { m_pivot = value; } }
        public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }

        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                float w = m_sizeDelta.x + (m_anchorMax.x - m_anchorMin.x) * pr.width;
                float h = m_sizeDelta.y + (m_anchorMax.y - m_anchorMin.y) * pr.height;
                return new Rect(-m_pivot.x * w, -m_pivot.y * h, w, h);
            }
        }

        /// <summary>
        /// A null array or one shorter than four throws here, where Unity logs an error and returns
        /// without filling anything.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }
    }
}
