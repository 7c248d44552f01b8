using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A clicked object that runs DoCustomThing; subclasses override it with their own action.
/// </summary>
public class SeldadorCustomClickObj : MonoBehaviour, IPointerClickHandler {

	public void OnPointerClick(PointerEventData eventData) {
		DoCustomThing();
	}

	public virtual void DoCustomThing() {
		Debug.Log("SeldadorCustomClickObj " + name);
	}
}
