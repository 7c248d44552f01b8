/*
 * Passes the pointer entering and leaving this object's area, with the event data, to two separate
 * inspector-set handler lists: PointerEnter and PointerExit.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace BelteMex.GUITool
{
    public class PointerEnterExitTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public EventTrigger.TriggerEvent PointerEnter;
        public EventTrigger.TriggerEvent PointerExit;

        void Start()
        {

        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            PointerEnter.Invoke(eventData);
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            PointerExit.Invoke(eventData);
        }
    }
}
