/*
 * Shows and hides a two-window menu with an eased animation. OnClick places the menu and then
 * shows it for a new state or toggles it for the same state, running AnimationCo as a coroutine.
 * Progress 0 means shown and 1 means hidden, and Start applies 1 so the menu begins hidden.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

namespace BelteMex.UnityUI
{
	[RequireComponent(typeof(RectTransform))]
	public class SubMenu
		: MonoBehaviour
	{
		public RectTransform rectTransform
		{
			get;
			private set;
		}

		public float AnimationTime = 0.5f;

		public string State;

		public RectTransform LeftWindow;
		public RectTransform RightWindow;

		public Image[] LeftImages;

		public Image[] RightImages;

		public Text[] LeftTexts;

		public Text[] RightTexts;

		public Slider LeftSlider;
		public Slider RightSlider;
		public CanvasGroup CanvasGroup;

		private bool isShow = false;

		public bool IsShow
		{
			get
			{
				return isShow;
			}
		}

		/// <summary>
		/// At tt 1 the left window sits 200 units down and the right window 200 units up, and every
		/// listed image and text is transparent white.
		/// </summary>
		void  onUpdate(float tt)
		{
			LeftWindow.anchoredPosition = new Vector2(LeftWindow.anchoredPosition.x, -200.0f * tt);
			RightWindow.anchoredPosition = new Vector2(RightWindow.anchoredPosition.x, 200.0f * tt);
			foreach (var image in LeftImages)
			{
				image.color = new Color(1, 1, 1, 1.0f - tt);
			}
			foreach (var image in RightImages)
			{
				image.color = new Color(1, 1, 1, 1.0f - tt);
			}
			foreach (var text in LeftTexts)
			{
				text.color = new Color(1, 1, 1, 1.0f - tt);
			}
			foreach (var text in RightTexts)
			{
				text.color = new Color(1, 1, 1, 1.0f - tt);
			}
		}

		/// <summary>
		/// Steps about 1/60 s at a time, scaled by Time.timeScale. When showing, the eased value is
		/// inverted so it runs from 1 to 0. A hide stops raycasts at its start, while a show
		/// restores raycasts and the sliders only when it finishes.
		/// </summary>
		System.Collections.IEnumerator AnimationCo(bool show)
		{
			float stepTime = 0.016667f;
			float t = 0.0f;
			if (!show)
			{
				CanvasGroup.blocksRaycasts = false;
			}
			while (true)
			{
				t += stepTime;
				if (t > AnimationTime)
				{
					t = AnimationTime;
				}


				var tt = Tween.TweenFunction.easeInOutCubic(0.0f, 1.0f, t / AnimationTime);
				
				if (show)
				{
					tt = 1.0f - tt;
				}

				onUpdate(tt);
				if (t >= AnimationTime)
				{
					break;
				}

				yield return new WaitForSeconds(stepTime * Time.timeScale);
			}

			if (show)
			{
				CanvasGroup.blocksRaycasts = true;
				LeftSlider.enabled = true;
				RightSlider.enabled = true;
			}

			// Marks that no animation is running.
			current = null;

		}

		System.Collections.IEnumerator current;
		public void OnClick(string startPosition)
		{
			if (current != null)
			{
				StopCoroutine(current);
			}
			// Expects "x y state" with single spaces or commas as separators, since adjacent
			// separators produce empty entries. Example: "120,-40,audio" places the menu at (120,
			// -40) with state audio. The sliders stay disabled while the animation runs.
			var vals = startPosition.Split(' ',',');
			string state = vals[2];

			if (State != state)
			{
				isShow = true;
			}
			else
			{
				isShow = !isShow;
			}
			LeftSlider.enabled = false;
			RightSlider.enabled = false;
			State = state;
			current = AnimationCo(isShow);
			rectTransform.anchoredPosition = new Vector2(float.Parse(vals[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(vals[1], System.Globalization.CultureInfo.InvariantCulture));
			StartCoroutine(current);
		}

		// Use this for initialization
		void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
		}

		// Use this for initialization
		void Start()
		{
			onUpdate(1.0f);
			LeftSlider.enabled = false;
			RightSlider.enabled = false;
		}

		// Update is called once per frame
		void Update()
		{

		}
	}
}
