using UnityEngine;

public class passiveScaleRotate : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.rotation = Quaternion.Euler(0,0, -transform.parent.rotation.eulerAngles.z);
	}
}
