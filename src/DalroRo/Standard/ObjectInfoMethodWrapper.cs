/*
 * Adapts ObjectInfo event signatures to parameterless UnityEvents, dropping every argument.
 */
using UnityEngine;
using UnityEngine.Events;

namespace DalroRo.Standard
{
	public class ObjectInfoMethodWrapper : MonoBehaviour {

		public UnityEvent Action_Down;
		public UnityEvent Action_Drag;
		public UnityEvent Actiono_Up;
		public UnityEvent Action_OnCheck;


		public void OnDown(ObjectInfo obj) {
			Action_Down.Invoke ();
		}

		public void OnDrag(ObjectInfo obj) {
			Action_Drag.Invoke ();
		}

		public void OnUp(ObjectInfo obj, bool docked, DockPanel panel) {
			Actiono_Up.Invoke ();
		}

		/// <summary>
		/// Always returns true, so this handler never fails a check.
		/// </summary>
		public bool OnCheck(ObjectInfo obj) {
			Action_OnCheck.Invoke ();
			return true;
		}
	}
}
