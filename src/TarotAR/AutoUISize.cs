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
			// Each ratio compares the screen with the reference size. A relatively wider screen
			// matches height (1); otherwise it matches width (0).
			float sw = (float)Screen.width / canvasScaler.referenceResolution.x;
			float sh = (float)Screen.height / canvasScaler.referenceResolution.y;
			canvasScaler.matchWidthOrHeight = (float)((sw > sh) ? 1 : 0);
		}
	}
}
