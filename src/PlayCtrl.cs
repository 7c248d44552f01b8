/*
 * Actions for a spawned object: cloning nextObj or prefab and handing the shared Ctrl on to the
 * clone, stopping and rewinding its legacy animation, and destroying itself. Each frame, it also
 * hides its mesh while Ctrl is inactive.
 */
using UnityEngine;

public class PlayCtrl : MonoBehaviour {

	public GameObject parent;
	public GameObject prefab;
	public GameObject nextObj;
	public GameObject Ctrl;

	public void CC(){
		if (nextObj!=null){
			// The clone keeps nextObj's world position, gets no rotation and has no parent.
			GameObject clone =Instantiate (nextObj,nextObj.transform.position,Quaternion.identity) as GameObject;
			if (Ctrl !=null){
				clone.GetComponent<PlayCtrl>().Ctrl = this.Ctrl;	
			}
		}
	}

	public void StopAnim() {
		if (this.GetComponent<Animation> ().isPlaying) {
			// Setting time 0 on the frozen, enabled state rewinds the clip before Stop. Speed is
			// then reset to 1 so the next Play runs normally.
			this.GetComponent<Animation> () [this.GetComponent<Animation> ().clip.name].speed = 0;
			this.GetComponent<Animation> () [this.GetComponent<Animation> ().clip.name].enabled = true;
			this.GetComponent<Animation> () [this.GetComponent<Animation> ().clip.name].time = 0;
			this.GetComponent<Animation> ().Stop ();
			this.GetComponent<Animation> () [this.GetComponent<Animation> ().clip.name].speed = 1;
		}
	}

	public void CloneSelf() {
		if (prefab != null) {
			GameObject clone =Instantiate (prefab,prefab.transform.position,Quaternion.identity) as GameObject;
			// parent must be assigned whenever prefab is.
			clone.transform.parent = parent.transform;
			
			if (Ctrl !=null){
				PlayCtrl cloneCtrl = null;
				if ((cloneCtrl = clone.GetComponent<PlayCtrl>())!=null){
					cloneCtrl.Ctrl = this.Ctrl;	
				}
				
			}
		}
	}

	public void DestroySelf() {
		// Destory this.
		GameObject.Destroy (this.gameObject);
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Ctrl != null) {
			MeshRenderer meshRenderer = null;
			if ((meshRenderer = this.gameObject.GetComponent<MeshRenderer>())!=null){
				if (!Ctrl.activeSelf){
					meshRenderer.enabled = false;
				}
				else {
					meshRenderer.enabled = true;
				}
			}
		}
	}
}
