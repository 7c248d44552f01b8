using UnityEngine;

/// <summary>
/// Forwards the button click to the shared ClickSwitch.
/// </summary>
public class ClickSwitchBtn : MonoBehaviour {

	public ClickSwitch Ctrl;

	public void DoClick(){
		Ctrl.DoClick ();
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
