using UnityEngine;

/// <summary>
/// Pairs two panels; before one plays, the other is closed if it is open.
/// </summary>
public class ClickPlaySimpleCtrl : MonoBehaviour {

	public SlideType slidetype;
	public ClickPlaySimpleAnimation Top;
	public ClickPlaySimpleAnimation Down;

	public void ClickPlay(){
		if (slidetype == SlideType.SlideDown) {
			// id 1 means that panel's first clip has played, so one more ClickPlay plays its
			// second clip first.
			if (Down.id==1){
				Down.ClickPlay();
			}
			Top.ClickPlay();
		}
		else if (slidetype == SlideType.SlideTop) {
			if (Top.id==1){
				Top.ClickPlay();
			}
			Down.ClickPlay();
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
