/*
 * At Start, collects B's children named ToolButton1 to ToolButton5 into btns. When B is
 * unassigned, btns keeps five null entries.
 */
using UnityEngine;

public class ProgButton : MonoBehaviour {

	public GameObject B;
	[HideInInspector]
	public GameObject[] btns;

	// Use this for initialization
	void Start () {
		btns = new GameObject[5];
		if (B != null){
			btns[0] = B.transform.FindChild("ToolButton1").gameObject;
			btns[1] = B.transform.FindChild("ToolButton2").gameObject;
			btns[2] = B.transform.FindChild("ToolButton3").gameObject;
			btns[3] = B.transform.FindChild("ToolButton4").gameObject;
			btns[4] = B.transform.FindChild("ToolButton5").gameObject;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
