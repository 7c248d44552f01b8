using UnityEngine;

/// <summary>
/// Turns the camera it sits on around its vertical axis while the mouse is dragged, Degrees for a
/// drag across the whole screen. A UI element that takes a press calls SetDeactivate, and the
/// camera then stays still until that press ends. ChangeCursor tells whether the cursor is hidden
/// while the camera turns.
/// </summary>
public class SeldadorCamMouseCtrl : MonoBehaviour
{
	public float Degrees = 180f;
	public bool ChangeCursor = true;

	bool deactivated;
	Vector3 lastMouse;

	public void SetDeactivate()
	{
		deactivated = true;
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			lastMouse = Input.mousePosition;
		}
		else if (Input.GetMouseButton(0) && !deactivated)
		{
			float dx = Input.mousePosition.x - lastMouse.x;
			transform.Rotate(0f, dx / Screen.width * Degrees, 0f);
			if (ChangeCursor)
				Cursor.visible = false;
			lastMouse = Input.mousePosition;
		}
		if (Input.GetMouseButtonUp(0))
		{
			deactivated = false;
			Cursor.visible = true;
		}
	}
}
