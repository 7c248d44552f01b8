using UnityEngine;

/// <summary>
/// Slides along x to TposX[2] and back forever, linearly.
/// </summary>
public class windows_line : MonoBehaviour {

	public float[] TposX;
	public float time;

	// Use this for initialization
	void Start () {

		// TposX must hold at least three entries, otherwise indexing throws.
		iTween.MoveTo (this.gameObject, iTween.Hash ("x", TposX[2], "time", time, "easetype", iTween.EaseType.linear,"looptype", iTween.LoopType.pingPong));

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
