// Stand-in for UnityEngine.RectTransform and RectTransformUtility (Unity engine, UI side): the anchors,
// pivot and size of a UI element, with its rect computed from them and from the parent's rect, as Unity does.
// No layout: nothing resizes an element but the code that sets it.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        protected RectTransform()
        {
        }

        // The rect in local space: its size is the part of the parent's rect between the anchors plus sizeDelta,
        // and the pivot sits at the local origin.
        public Rect rect
        {
            get
            {
                var parentRect = ParentRect;
                var size = new Vector2(parentRect.width, parentRect.height) * (m_AnchorMax - m_AnchorMin) + m_SizeDelta;
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { var keep = anchoredPosition; m_AnchorMin = value; anchoredPosition = keep; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { var keep = anchoredPosition; m_AnchorMax = value; anchoredPosition = keep; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { var keep = anchoredPosition; m_Pivot = value; anchoredPosition = keep; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        // The pivot's position relative to the anchor reference point (the anchors' point at the pivot's ratio),
        // kept in localPosition as Unity does.
        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 local = localPosition;
                return local - AnchorReference;
            }
            set
            {
                var local = AnchorReference + value;
                localPosition = new Vector3(local.x, local.y, localPosition.z);
            }
        }

        private Rect ParentRect
        {
            get
            {
                var parentRect = parent as RectTransform;
                return parentRect == null ? new Rect(0f, 0f, 0f, 0f) : parentRect.rect;
            }
        }

        private Vector2 AnchorReference
        {
            get
            {
                var parentRect = ParentRect;
                var ratio = m_AnchorMin + (m_AnchorMax - m_AnchorMin) * m_Pivot;
                return new Vector2(parentRect.x + parentRect.width * ratio.x, parentRect.y + parentRect.height * ratio.y);
            }
        }
    }

    public static class RectTransformUtility
    {
        // Without a camera (a screen-space overlay canvas) the screen point is a point of the canvas plane:
        // the line through it along the screen's depth meets the rect's plane inside the rect or not.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            var normal = rect.forward;
            var origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
            var facing = Vector3.Dot(Vector3.forward, normal);
            if (Mathf.Abs(facing) < 1e-6f)
            {
                return false;
            }
            var distance = Vector3.Dot(rect.position - origin, normal) / facing;
            var local = rect.InverseTransformPoint(origin + Vector3.forward * distance);
            var r = rect.rect;
            return local.x >= r.xMin && local.x <= r.xMax && local.y >= r.yMin && local.y <= r.yMax;
        }
    }
}
