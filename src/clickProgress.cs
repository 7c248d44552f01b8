using UnityEngine;

/// <summary>
/// ButtonID tags the clicked object; the click handler is empty.
/// </summary>
public class clickProgress : MonoBehaviour {

	public int ButtonID = 0;

	void OnMouseDown(){
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
