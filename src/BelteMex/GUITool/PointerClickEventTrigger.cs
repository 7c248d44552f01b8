/*
 * Passes each pointer click the event system sends to this object, along with its event data, on
 * to the PointerClick handlers set in the inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace BelteMex.GUITool
{
    public class PointerClickEventTrigger : MonoBehaviour, IPointerClickHandler
    {
        public EventTrigger.TriggerEvent PointerClick;

        void Start()
        {
            
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            PointerClick.Invoke(eventData);
        }
    }
}
