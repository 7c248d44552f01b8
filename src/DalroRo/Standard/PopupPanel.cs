/*
 * Slides a panel between two anchored positions while fading its toggle button between two
 * colours. Start snaps to the ShowOnStart state instantly; each UIStatus call flips the shared
 * show flag and starts an eased coroutine stepped on fixed updates.
 */
using System;
using System.Collections;
using BelteMex.Tween;
using UnityEngine;
using UnityEngine.UI;

namespace DalroRo.Standard {
	public class PopupPanel : MonoBehaviour {
		public Image ButtonImage, PanelImage;
		public bool ShowOnStart = true;
		public RectTransform ShowPos, HidePos;
		public Color ButtonShowColor, ButtonHideColor;

		[Range(0.1f, 20)]
		public float Period = 0.5F;

		private bool show;

		void Start()
		{
			show = ShowOnStart;
			StartCoroutine(SwicthCo(show, 0F));
		}

		void Update()
		{
		}

		IEnumerator SwicthCo(bool bShow, float period)
		{
			Color start_color   = ButtonImage.color;
			Vector3 start_pos   = PanelImage.rectTransform.anchoredPosition3D;
			Color end_color;
			Vector3 end_pos;
			if (bShow) {
				end_color = ButtonShowColor;
				end_pos = ShowPos.anchoredPosition3D;
			}
			else {
				end_color = ButtonHideColor;
				end_pos = HidePos.anchoredPosition3D;
			}

			if (period > 0) {
				// Duration always comes from Period; the argument only chooses animating or
				// snapping. fixedDeltaTime 0.02 and Period 0.5 give step 0.04, about 25 steps.
				float step = Time.fixedDeltaTime / Period;
				float t    = 0;
				while (t < 1) {
					float tt = TweenFunction.easeInOutSine(0, 1, t);

					ButtonImage.color = Color.Lerp(start_color, end_color, tt);
					PanelImage.rectTransform.anchoredPosition3D = Vector3.Lerp(start_pos, end_pos, tt);

					yield return new WaitForFixedUpdate();

					t += step;
				}
			}

			// The loop exits before applying t = 1, so the end values are set here.
			ButtonImage.color = end_color;
			PanelImage.rectTransform.anchoredPosition3D = end_pos;

			// The button image shows only while the panel is hidden.
			ButtonImage.enabled = !bShow;
		}

		public void UIStatus()
		{
			show = !show;
			StartCoroutine(SwicthCo(show, Period));
		}
	}
}
