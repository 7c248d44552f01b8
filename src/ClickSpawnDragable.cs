using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A press spawns a copy of Dragable beside this object, the drag carries the copy with the pointer,
/// and the release leaves it there. Subclasses hook in before, during and after the drag.
/// </summary>
public class ClickSpawnDragable : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler {

	public GameObject Dragable;
	protected GameObject spawned;

	public virtual void DoBeforeDrag() {
	}

	public virtual void DoWhenDrag() {
	}

	public virtual void DoAfterDrag() {
	}

	public void OnPointerDown(PointerEventData eventData) {
		spawned = Instantiate(Dragable, transform.position, transform.rotation) as GameObject;
		spawned.transform.SetParent(transform.parent, true);
		DoBeforeDrag();
	}

	public void OnDrag(PointerEventData eventData) {
		spawned.transform.position = eventData.position;
		DoWhenDrag();
	}

	public void OnPointerUp(PointerEventData eventData) {
		DoAfterDrag();
		spawned = null;
	}
}
