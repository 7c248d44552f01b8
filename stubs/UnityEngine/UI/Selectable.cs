// Stand-in for UnityEngine.UI.Selectable and Button: interactable (also switched off by a parent
// CanvasGroup), and Button.onClick, invoked by a click while the button is active, enabled and
// interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // The tints of a Selectable's states, kept as data (nothing is drawn).
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] ColorBlock m_Colors;

        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
        public Image image { get { return GetComponent<Image>(); } }

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        // False when this or a CanvasGroup above it is not interactable.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            foreach (CanvasGroup g in CanvasGroup.Above(transform))
                if (!g.interactable) return false;
            return true;
        }

        // A Selectable takes the press (so it reaches no handler above it); nothing is drawn.
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    // A drop-down's chosen option index; nothing is drawn.
    public class Dropdown : Selectable
    {
        public int value { get; set; }
    }
}
