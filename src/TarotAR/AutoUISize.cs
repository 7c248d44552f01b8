/*
 * Matches the canvas to height when the screen is proportionally wider than the reference
 * resolution, otherwise to width.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TarotAR
{
	public class AutoUISize : MonoBehaviour
	{
		public CanvasScaler canvasScaler;
		
		private void Awake()
		{
			float sw = Screen.width / canvasScaler.referenceResolution.x;
			float sh = Screen.height / canvasScaler.referenceResolution.y;
			canvasScaler.matchWidthOrHeight = (sw > sh) ? 1 : 0;
		}
	}
}
