/*
 * Passes pointer-press and pointer-release events on this object, with their event data, to two
 * separate inspector-set handler lists: PointerDown and PointerUp.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace BelteMex.GUITool
{
    public class PointerDownUpEventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public EventTrigger.TriggerEvent PointerDown;
        public EventTrigger.TriggerEvent PointerUp;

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
    }
}
