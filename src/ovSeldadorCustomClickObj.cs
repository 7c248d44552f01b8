using UnityEngine;

public class ovSeldadorCustomClickObj : SeldadorCustomClickObj {

	// Override it!
	public override void DoCustomThing()
	{
		base.DoCustomThing ();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
