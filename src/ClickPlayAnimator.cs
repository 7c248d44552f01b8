using UnityEngine;

/// <summary>
/// On click, plays AnimStateName on target's Animator at Speed.
/// </summary>
public class ClickPlayAnimator : MonoBehaviour {

	public GameObject target = null;
	public string AnimStateName = "";
	public float Speed = 1;

	// Use this for initialization
	void Start () {
	}

	void OnMouseDown(){
		Debug.Log("ClickPlayAnimator");
		if (this.target!=null){
			// target must have an Animator; with no target the click only logs.
			target.GetComponent<Animator>().speed = this.Speed;
			target.GetComponent<Animator>().Play(AnimStateName);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
