using UnityEngine;

/// <summary>
/// Cycles through items so that exactly one is shown, wrapping to index 0.
/// </summary>
public class ClickSwitch : MonoBehaviour {

	public int id=0;
	public GameObject[] items;

	public virtual void DoYourThing(int id) {
	}

	public virtual void DoClick() {
		// The guard covers an id that starts out of range; the wrap then restarts at 0. items must
		// not be empty.
		if (id < items.Length) {
			items [id].SetActive (false);
		}
		id ++;
		if (id >= items.Length) {
			id = 0;
		}
		items [id].SetActive (true);
		
		// Subclasses get the newly shown index.
		DoYourThing(id);
	}
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	
	}
}
