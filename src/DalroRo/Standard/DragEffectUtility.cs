/*
 * Handlers taking an ObjectInfo that clear a UIDrag's events or snap an object's RectTransform to
 * a grid.
 */
using UnityEngine;
using BelteMex.UnityUI;

namespace DalroRo.Standard
{
	public class DragEffectUtility : MonoBehaviour {

		public UIDrag UIDrag1;
		public UIDrag UIDrag2;

		public float GridDockSize = 10.0f;

		public void ClearEvent1(ObjectInfo obj)
		{
			UIDrag1.ClearEvent ();
		}

		public void ClearEvent2(ObjectInfo obj)
		{
			UIDrag2.ClearEvent ();
		}

		/// <summary>
		/// Rounds each anchored coordinate to the nearest multiple of GridDockSize, so with size
		/// 10, (23, -17) becomes (20, -20).
		/// </summary>
		public void GridDock(ObjectInfo obj)
		{
			var _rect = obj.GetComponent<RectTransform> ();
			var _pos = _rect.anchoredPosition;
			_pos.x = Mathf.Round (_pos.x / this.GridDockSize) * GridDockSize;
			_pos.y = Mathf.Round (_pos.y / this.GridDockSize) * GridDockSize;
			_rect.anchoredPosition = _pos;
		}

		// Use this for initialization
		void Start () {

		}

		// Update is called once per frame
		void Update () {

		}

	}

}
