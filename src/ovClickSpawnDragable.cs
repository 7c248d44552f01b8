using UnityEngine;

public class ovClickSpawnDragable : ClickSpawnDragable {

	// override it
	public override void DoBeforeDrag()
	{

	}
	// override it
	public override void DoWhenDrag()
	{

	}

	// override it
	public override void DoAfterDrag()
	{

	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
