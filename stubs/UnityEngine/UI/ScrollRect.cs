// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect (only what the game's scripts call). Nothing is laid
// out, so the normalized positions are held as set (0..1); a change fires onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler,
        IScrollHandler, ICanvasElement
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private float m_Elasticity = 0.1f;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_DecelerationRate = 0.135f;
        [SerializeField] private float m_ScrollSensitivity = 1.0f;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private Scrollbar m_HorizontalScrollbar;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        [SerializeField] private ScrollbarVisibility m_HorizontalScrollbarVisibility;
        [SerializeField] private ScrollbarVisibility m_VerticalScrollbarVisibility;
        [SerializeField] private float m_HorizontalScrollbarSpacing;
        [SerializeField] private float m_VerticalScrollbarSpacing;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        [NonSerialized] private Vector2 m_Velocity;
        [NonSerialized] private bool m_Dragging;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
        public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { m_HorizontalScrollbar = value; } }
        public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
        public ScrollbarVisibility horizontalScrollbarVisibility { get { return m_HorizontalScrollbarVisibility; } set { m_HorizontalScrollbarVisibility = value; } }
        public ScrollbarVisibility verticalScrollbarVisibility { get { return m_VerticalScrollbarVisibility; } set { m_VerticalScrollbarVisibility = value; } }
        public float horizontalScrollbarSpacing { get { return m_HorizontalScrollbarSpacing; } set { m_HorizontalScrollbarSpacing = value; } }
        public float verticalScrollbarSpacing { get { return m_VerticalScrollbarSpacing; } set { m_VerticalScrollbarSpacing = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }

        public float horizontalNormalizedPosition { get { return m_NormalizedPosition.x; } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return m_NormalizedPosition.y; } set { SetNormalizedPosition(value, 1); } }

        /// <summary>Holds the value (clamped unless Unrestricted) and fires onValueChanged when it changes.</summary>
        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_MovementType != MovementType.Unrestricted) value = Mathf.Clamp01(value);
            // Only the stored value changes here. Unity instead moves the content so the view
            // shows that position, and it reads the value back from the content and viewport
            // bounds.
            if (m_NormalizedPosition[axis] == value) return;
            m_NormalizedPosition[axis] = value;
            Scrollbar bar = axis == 0 ? m_HorizontalScrollbar : m_VerticalScrollbar;
            if (bar != null) bar.SetValueWithoutNotify(value);
            m_OnValueChanged.Invoke(m_NormalizedPosition);
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (m_Content == null) return;
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position != m_Content.anchoredPosition) m_Content.anchoredPosition = position;
        }

        // A scroll view's content is wired in its scene; when none was, an empty one is made under the viewport.
        protected override void Awake()
        {
            base.Awake();
            if (m_Content != null) return;
            // Unity creates no content object, so a Unity ScrollRect without one stays inactive.
            GameObject go = new GameObject("Content", typeof(RectTransform));
            go.transform.SetParent(viewRect, false);
            m_Content = (RectTransform)go.transform;
        }

        public virtual void StopMovement() { m_Velocity = Vector2.zero; }

        public override bool IsActive() { return base.IsActive() && m_Content != null; }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { m_Velocity = Vector2.zero; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            // This stub adds the screen-space pointer delta straight onto the content, with no
            // elastic pull. Unity first converts the pointer into the viewport's local space.
            SetContentAnchoredPosition(m_Content.anchoredPosition + eventData.delta);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive()) return;
            Vector2 delta = data.scrollDelta * m_ScrollSensitivity;
            // Unity also moves the larger wheel axis onto the only enabled axis, and keeps the
            // content in bounds when Clamped. Neither happens here.
            SetContentAnchoredPosition(m_Content.anchoredPosition + new Vector2(delta.x, -delta.y));
        }

        protected override void OnDisable()
        {
            m_Dragging = false;
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }

        /// <summary>
        /// This body is empty. Unity applies inertia and elasticity here and, when the content has
        /// moved, updates the scrollbars and fires onValueChanged. Drags and scrolls in this stub
        /// therefore never change normalizedPosition.
        /// </summary>
        protected virtual void LateUpdate() { }

        public virtual void Rebuild(CanvasUpdate executing) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }
}
