/*
 * Forwards pointer calls and indexed action calls to UnityEvents assigned in the Inspector, so UI
 * event hooks can run configured handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using BelteMex;

namespace BelteMex
{
	public class BasicMethodWrapper : MonoBehaviour
	{
		public UnityEngine.Events.UnityEvent Action_Down;
		public UnityEngine.Events.UnityEvent Action_Drag;
		public UnityEngine.Events.UnityEvent Action_Up;

		public UnityEngine.Events.UnityEvent[] Actions;

		public void OnDown()
		{
			Action_Down.Invoke ();
		}
		
		public void OnDrag()
		{
			Action_Drag.Invoke ();
		}
		
		public void OnUp()
		{
			Action_Up.Invoke ();
		}

		public void OnAction(int index)
		{
			// Out-of-range indexes are ignored here, but OnAction0 to OnAction3 below index
			// directly and need Actions to hold that many entries.
			if(index>=0 && index<Actions.Length)
				Actions [index].Invoke ();
		}

		public void OnAction0()
		{
			Actions [0].Invoke ();
		}
		public void OnAction1()
		{
			Actions [1].Invoke ();
		}
		public void OnAction2()
		{
			Actions [2].Invoke ();
		}
		public void OnAction3()
		{
			Actions [3].Invoke ();
		}
	}
}
