using UnityEngine;

public class passiveScaleRotate : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// This uses the raw quaternion z component, not an Euler angle, so the counter-rotation is
		// only approximate.
		transform.rotation = Quaternion.Euler(0,0, -transform.parent.transform.rotation.z);
	}
}
