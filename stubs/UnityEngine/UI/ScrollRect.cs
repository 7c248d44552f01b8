// Stand-in for UnityEngine.UI.ScrollRect and Scrollbar. The normalized positions are computed from the
// content's rect against the ScrollRect's own rect, the viewport (0 = left/bottom edges aligned,
// 1 = right/top), and setting one moves content.anchoredPosition. A drag moves the content with the
// pointer, clamped so that it keeps covering the viewport (no elastic overshoot, no inertia). LateUpdate
// passes a moved position on to the linked vertical scrollbar; a linked scrollbar's value moves the content.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        /// <summary>
        /// Unity also links a horizontal scrollbar, but this stub has only the vertical one.
        /// </summary>
        [SerializeField] Scrollbar m_VerticalScrollbar;

        [NonSerialized] bool m_Dragging;
        [NonSerialized] Vector2 m_PointerStartLocalCursor;
        [NonSerialized] Vector2 m_ContentStartPosition;
        [NonSerialized] bool m_HasPrev;
        [NonSerialized] Vector2 m_PrevPosition;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                if (m_VerticalScrollbar != null && IsActive()) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                m_VerticalScrollbar = value;
                if (m_VerticalScrollbar != null && IsActive()) m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            }
        }

        /// <summary>
        /// This is always the ScrollRect's own rect, whereas Unity uses the assigned viewport
        /// RectTransform and falls back to its own rect only when none is set.
        /// </summary>
        protected RectTransform viewRect { get { return (RectTransform)transform; } }

        public float horizontalNormalizedPosition { get { return GetNormalizedPosition(0); } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } set { SetNormalizedPosition(value, 1); } }

        void SetVerticalNormalizedPosition(float value) { SetNormalizedPosition(value, 1); }

        protected override void OnEnable()
        {
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
        }

        protected override void OnDisable()
        {
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
            m_Dragging = false;
        }

        // The content's rect (min and max corners) in the viewport's local space.
        void ContentBounds(out Vector2 min, out Vector2 max)
        {
            Vector3[] corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            RectTransform view = viewRect;
            min = max = view.InverseTransformPoint(corners[0]);
            for (int i = 1; i < 4; i++)
            {
                Vector2 p = view.InverseTransformPoint(corners[i]);
                min = Vector2.Min(min, p);
                max = Vector2.Max(max, p);
            }
        }

        // Content size minus viewport size along the axis (what can scroll out of sight).
        float HiddenLength(int axis, out float viewMin, out float contentMin)
        {
            Rect view = viewRect.rect;
            Vector2 min, max;
            ContentBounds(out min, out max);
            viewMin = view.min[axis];
            contentMin = min[axis];
            return (max[axis] - min[axis]) - view.size[axis];
        }

        float GetNormalizedPosition(int axis)
        {
            if (m_Content == null) return 0f;
            float viewMin, contentMin;
            float hidden = HiddenLength(axis, out viewMin, out contentMin);
            if (hidden <= 0f) return viewMin > contentMin + 0.001f ? 1f : 0f;
            return (viewMin - contentMin) / hidden;
        }

        void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            float viewMin, contentMin;
            float hidden = HiddenLength(axis, out viewMin, out contentMin);
            if (hidden <= 0f) return;
            float offset = viewMin - value * hidden - contentMin;
            if (Mathf.Abs(offset) < 0.001f) return;
            Vector2 delta = Vector2.zero;
            delta[axis] = offset;
            m_Content.anchoredPosition += ViewToContentParent(delta);
        }

        // A vector in the viewport's local space, in the content parent's space (anchoredPosition units).
        Vector2 ViewToContentParent(Vector2 v)
        {
            RectTransform view = viewRect;
            Vector3 w0 = view.TransformPoint(Vector3.zero), w1 = view.TransformPoint(v);
            Transform p = m_Content.parent;
            return p != null ? (Vector2)(p.InverseTransformPoint(w1) - p.InverseTransformPoint(w0)) : (Vector2)(w1 - w0);
        }

        // Screen-space UI: world positions are screen pixels.
        Vector2 ScreenToView(Vector2 screenPoint)
        {
            return viewRect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            m_PointerStartLocalCursor = ScreenToView(eventData.position);
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            Vector2 pointerDelta = ScreenToView(eventData.position) - m_PointerStartLocalCursor;
            float viewMin, contentMin;
            for (int axis = 0; axis < 2; axis++)
                if (!(axis == 0 ? m_Horizontal : m_Vertical) || HiddenLength(axis, out viewMin, out contentMin) <= 0f)
                    pointerDelta[axis] = 0f;
            m_Content.anchoredPosition = m_ContentStartPosition + ViewToContentParent(pointerDelta);
            for (int axis = 0; axis < 2; axis++)
            {
                // Out of 0..1 only where content is hidden (else the position reads 0 or 1).
                float n = GetNormalizedPosition(axis);
                if (n < 0f || n > 1f)
                    SetNormalizedPosition(Mathf.Clamp01(n), axis);
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        /// <summary>
        /// Here only a change of content.anchoredPosition updates the scrollbar. Unity also reacts
        /// to changed content or viewport bounds, sets the scrollbar's size and raises the
        /// ScrollRect's own onValueChanged event, none of which this stub has.
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            Vector2 position = m_Content.anchoredPosition;
            if (m_HasPrev && position == m_PrevPosition) return;
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.value = verticalNormalizedPosition;
            m_PrevPosition = position;
            m_HasPrev = true;
        }
    }

    /// <summary>
    /// This stub keeps only the value and its event, whereas Unity's Scrollbar also has size,
    /// numberOfSteps, direction and a draggable handle.
    /// </summary>
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == m_Value) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }
}
