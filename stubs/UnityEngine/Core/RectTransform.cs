// Stand-in for the Unity engine: RectTransform (anchors, pivot, size and anchored position; no layout is run).
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }


        Rect ParentRect()
        {
            RectTransform p = m_Parent as RectTransform;
            return p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect;
        }
        // Where the anchors' reference point (lerped by the pivot) sits in the parent's local space.
        Vector2 AnchorReference()
        {
            RectTransform p = m_Parent as RectTransform;
            if (p == null) return Vector2.zero;
            Rect pr = p.rect;
            Vector2 a = new Vector2(Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x), Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
            return pr.min + Vector2.Scale(a, pr.size);
        }

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 anchoredPosition
        {
            get { Vector2 r = AnchorReference(); return new Vector2(m_LocalPosition.x - r.x, m_LocalPosition.y - r.y); }
            set { Vector2 r = AnchorReference(); m_LocalPosition = new Vector3(value.x + r.x, value.y + r.y, m_LocalPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, m_LocalPosition.z); }
            set { anchoredPosition = new Vector2(value.x, value.y); m_LocalPosition.z = value.z; }
        }
        public Rect rect
        {
            get
            {
                Vector2 ps = ParentRect().size;
                float w = m_SizeDelta.x + ps.x * (m_AnchorMax.x - m_AnchorMin.x);
                float h = m_SizeDelta.y + ps.y * (m_AnchorMax.y - m_AnchorMin.y);
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 d = value - offsetMin;
                m_SizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot);
            }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 d = value - offsetMax;
                m_SizeDelta += d;
                anchoredPosition += Vector2.Scale(d, m_Pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 ps = ParentRect().size;
            Vector2 sd = m_SizeDelta;
            sd[i] = size - ps[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            m_SizeDelta = sd;
        }
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            Vector2 amin = m_AnchorMin, amax = m_AnchorMax;
            amin[axis] = end ? 1f : 0f; amax[axis] = amin[axis];
            m_AnchorMin = amin; m_AnchorMax = amax;
            Vector2 sd = m_SizeDelta; sd[axis] = size; m_SizeDelta = sd;
            Vector2 ap = anchoredPosition;
            ap[axis] = end ? -inset - size * (1f - m_Pivot[axis]) : inset + size * m_Pivot[axis];
            anchoredPosition = ap;
        }
        /// <summary>
        /// Empty in this stub, because rect and anchoredPosition are recomputed from the stored
        /// fields on every read. In Unity this call forces an immediate update of the
        /// RectTransform's cached layout data.
        /// </summary>
        public void ForceUpdateRectTransforms() { }

        /// <summary>
        /// Unlike Unity, this stub does not check the array: a null array or one shorter than four
        /// throws here, while Unity logs an error and writes no corner.
        /// </summary>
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
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        internal void CopyRectFrom(RectTransform o)
        {
            m_AnchorMin = o.m_AnchorMin; m_AnchorMax = o.m_AnchorMax; m_SizeDelta = o.m_SizeDelta; m_Pivot = o.m_Pivot;
        }
    }
}
