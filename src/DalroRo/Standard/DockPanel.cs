/*
 * Holds docking state and references, and Start caches the UI root's Canvas, so UIRoot must be
 * assigned by then.
 */
using UnityEngine;

namespace DalroRo.Standard
{
	[SLua.CustomLuaClass] 
	public class DockPanel : MonoBehaviour {
		
		public GameObject DockedObject;

		public bool IsActive;
		public GameObject Hint;

		public GameObject UIRoot;


		[BelteMex.ProgramTool.ComponentSelect ()]
		public Component Data;

		Canvas UIRootCanvas;

		void Start () {
			UIRootCanvas = UIRoot.GetComponent<Canvas> ();
		}

		void Update () {

		}

	}
}
