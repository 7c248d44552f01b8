/*
 * Steps through the anim clips on actor's Animation, one clip per ClickPlay call, and goes back to
 * the first clip only when AutoReplay is set.
 */
using UnityEngine;

public class ClickPlaySimpleAnimation : MonoBehaviour {

	public GameObject actor;
	public AnimationClip[] anim;
	public float[] Speed;
	public int id=0;
	public bool AutoReplay=true;

    private bool slided=false;

	// Use this for initialization
	void Start () {
		
	}

	void OnMouseClick(){
	}

	public void ClickPlay() {
		if (id >= anim.Length) {
			if (AutoReplay){
				id = 0;
			}
			else {
				return;
			}
		}

		// If any clip is still playing, the click is dropped and id does not advance.
		if (actor.GetComponent<Animation>().isPlaying){
			return;
		}
		else if (anim!=null){
			actor.GetComponent<Animation>()[anim[id].name].speed = this.Speed[id];
			
			// A speed of -1 plays the clip backwards, so the clip starts from its end.
			if (Speed[id]==-1){
				actor.GetComponent<Animation>()[anim[id].name].time = actor.GetComponent<Animation>()[anim[id].name].length;
			}
			actor.GetComponent<Animation>().Play(anim[id].name);
			
			id ++;
			Debug.Log(id);
			
		}


	}

	// Update is called once per frame
	void Update () {
	
	}
}
