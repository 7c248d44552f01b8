/*
 * Reacts to tracking changes of the TrackableBehaviour on the same object. Start registers this
 * handler, and each status change then arrives in OnTrackableStateChanged, which sorts the status
 * into found or lost. On found it enables, and on lost it disables, every Renderer and Collider
 * below this object, each group only if its flag is set. After that it runs the matching inspector
 * event.
 */
using UnityEngine;
using Vuforia;

namespace MELNOTIX
{
	public class JTTrackableEventHandler : MonoBehaviour,
	ITrackableEventHandler
	{
		#region PRIVATE_MEMBER_VARIABLES
		private TrackableBehaviour mTrackableBehaviour;
		[SerializeField] private UnityEngine.Events.UnityEvent OnFound;
		[SerializeField] private UnityEngine.Events.UnityEvent OnLost;
		public bool TrackEffectRenderer = true;
		public bool TrackEffectCollider = true;
		#endregion // PRIVATE_MEMBER_VARIABLES
				// Use this for initialization
		void Awake() {
		}

		void Start()
		{
			mTrackableBehaviour = GetComponent<TrackableBehaviour>();
			// With no TrackableBehaviour the handler is never registered, so no found or lost
			// callback ever runs.
			if (mTrackableBehaviour)
			{
				mTrackableBehaviour.RegisterTrackableEventHandler(this);
			}
		}
		
		#region PUBLIC_METHODS
		
		/// <summary>
		/// Implementation of the ITrackableEventHandler function called when the
		/// tracking state changes.
		/// </summary>
		public void OnTrackableStateChanged(
			TrackableBehaviour.Status previousStatus,
			TrackableBehaviour.Status newStatus)
		{
			// Detected, tracked and extended-tracked count as found, and every other status counts
			// as lost.
			if (newStatus == TrackableBehaviour.Status.DETECTED ||
			    newStatus == TrackableBehaviour.Status.TRACKED ||
			    newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
			{
				OnTrackingFound();
			}
			else
			{
				OnTrackingLost();
			}
		}
		
		#endregion // PUBLIC_METHODS
		
		
		
		#region PRIVATE_METHODS
		
		
		private void OnTrackingFound()
		{
			if (TrackEffectRenderer)
			{
				// Passing true includes components on inactive children, so content under disabled
				// objects is switched as well.
				Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
				// Enable rendering:
				foreach (var component in rendererComponents) {
					component.enabled = true;
				}
				
			}
			if (TrackEffectCollider)
			{
				Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
				// Enable colliders:
				foreach (var component in colliderComponents) {
					component.enabled = true;
				}
			}
			
			Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");

			OnFound.Invoke();
		}
		
		
		private void OnTrackingLost()
		{
			if (TrackEffectRenderer)
			{
				// This is the same search as on found, so the components switched off are the same
				// ones that were switched on.
				Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
				
				
				// Disable rendering:
				foreach (var component in rendererComponents) {
					component.enabled = false;
				}
			}
			if (TrackEffectCollider)
			{
				Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
				
				
				
				
				// Disable colliders:
				foreach (var component in colliderComponents) {
					component.enabled = false;
				}
			}
			
			Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");

			OnLost.Invoke();
		}
		
		#endregion // PRIVATE_METHODS
	}
}
