// Stand-in for UnityEngine.EventSystems.EventSystem and the pointer handler interfaces. The pointer
// itself is processed by UIPointer (stand-in only), which the example and the tests drive.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        /// <summary>
        /// In this stub each newly enabled system becomes current, whereas in Unity the first
        /// enabled one stays current.
        /// </summary>
        protected override void OnEnable()
        {
            current = this;
        }

        /// <summary>
        /// Disabling the current system leaves none here, whereas Unity falls back to another
        /// enabled system.
        /// </summary>
        protected override void OnDisable()
        {
            if (current == this) current = null;
        }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
