/*
 * Keeps one Canvas drawn just above a window's canvas: OnChangeLayer sets the WindowLayer canvas
 * sortingOrder plus OrderOffset, so 10 + 1 gives 11.
 */
using UnityEngine;

namespace BelteMex.UnityUI
{
	public class CanvasLayerEvent : MonoBehaviour 
	{
		public Canvas Canvas;
		public WindowLayer WindowLayer;

		public int OrderOffset = 1;
		public void OnChangeLayer()
		{
			this.Canvas.sortingOrder =  this.WindowLayer.WindowCanvas.sortingOrder + this.OrderOffset;
		}

		// Use this for initialization
		void Start () {
		
		}

	}
}
