/*
 * Logs a console message when a tween starts and when it completes.
 */
using UnityEngine;

public class iTweenEventSample : MonoBehaviour
{
	// Called when the Tween starts playing
	public void OnStartEvent()
	{
		Debug.Log("Tween Started!");
	}
	
	// Called when the Tween completes
	public void OnCompleteEvent()
	{
		Debug.Log("Tween Completed!");
	}
}
