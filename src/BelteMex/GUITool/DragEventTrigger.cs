/*
 * Forwards the EventSystem's begin-drag, drag and end-drag callbacks on this object to three
 * TriggerEvents set in the Inspector, passing the pointer data through unchanged.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BelteMex.GUITool {
    public class DragEventTrigger : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler{
        public EventTrigger.TriggerEvent BeginDrag;
        public EventTrigger.TriggerEvent Drag;
        public EventTrigger.TriggerEvent EndDrag;

        // Use this for initialization
        void Start() {

        }

        public void OnBeginDrag(PointerEventData eventData) {
            BeginDrag.Invoke(eventData);
        }

        public void OnDrag(PointerEventData eventData) {
            Drag.Invoke(eventData);
        }

        public void OnEndDrag(PointerEventData eventData) {
            EndDrag.Invoke(eventData);
        }
    }
}
