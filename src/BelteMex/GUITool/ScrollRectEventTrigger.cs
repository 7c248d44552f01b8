/*
 * Passes five pointer events on this object, with their event data, to five separate inspector-set
 * handler lists: enter, exit, down, up and click. Each interface method invokes only its own list,
 * so any one of them can be wired without affecting the others. An unassigned list simply has no
 * listeners.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace BelteMex.GUITool
{
    public class ScrollRectEventTrigger : MonoBehaviour, IPointerClickHandler,
        IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public EventTrigger.TriggerEvent PointerEnter;
        public EventTrigger.TriggerEvent PointerExit;
        public EventTrigger.TriggerEvent PointerDown;
        public EventTrigger.TriggerEvent PointerUp;
        public EventTrigger.TriggerEvent PointerClick;

        void Start()
        {

        }

        public void OnPointerDown(PointerEventData eventData)
        {
            PointerDown.Invoke(eventData);
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            PointerUp.Invoke(eventData);
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            PointerEnter.Invoke(eventData);
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            PointerExit.Invoke(eventData);
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            PointerClick.Invoke(eventData);
        }
    }
}
