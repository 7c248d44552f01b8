/*
 * Builds a scaled resolution menu from a native size, selects the entry matching the current
 * screen, and applies sizes or toggles full screen per platform. Awake must run first: it caches
 * Screen.resolutions and derives the native width and height that Start, SetResolution and the
 * full-screen handlers scale from. On WebGL, FullScreenDown and FullScreenUp share FullS_step to
 * grey out and restore the buttons.
 */
using System;
using BelteMex;
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.UI;

namespace DalroRo.Standard {
	public class ScreenSettings : MonoBehaviour {
		[Serializable]
		public struct ScreenSize {
			public int Width, Height;
			/// <summary>
			/// Scale of the native size, computed as size*Mul/Div with multiplication first; Div
			/// must be nonzero. Native 1920x1080 with Mul 3, Div 4 gives 1440x810.
			/// </summary>
			public int Mul, Div;
			public Text TextL, TextR;
		}

		public ScreenSize[] Resolutions;
		/// <summary>
		/// Button i stands for Resolutions[i]; both are indexed with the same value.
		/// </summary>
		public ButtonSelectEffect Buttons;
		public bool AddSpace;
		public bool DoLog;
		public int PreferredRefreshRate = 60;

		private bool inited;
		private int nativeWidth, nativeHeight;
		private Resolution[] _resolutions;
		/// <summary>
		/// Set to 1 when FullScreenDown enters full screen, so the FullScreenUp of the same press
		/// leaves the buttons and window alone; FullScreenUp always resets it to 0.
		/// </summary>
		private int          FullS_step = 0;

		public int ScreenNativeWidth {
			get { return nativeWidth; }
		}

		public int ScreenNativeHeight {
			get { return nativeHeight; }
		}

		public bool IsInied {
			get { return inited; }
		}

		public void SetResolution(bool fullScreen)
		{
			int index = Buttons.CurrentIndex;
			if (index >= 0) {
				ScreenSize size = Resolutions[Buttons.CurrentIndex];
				int w           = nativeWidth * size.Mul / size.Div;
				int h           = nativeHeight * size.Mul / size.Div;

				Screen.SetResolution(w, h, fullScreen, PreferredRefreshRate);
			}
		}

		public void SetResolution()
		{
			SetResolution(Screen.fullScreen);
		}

		void Test(string val)
		{
			Debug.Log(val);
		}

		/// <summary>
		/// On WebGL, enters full screen on press and greys and disables every resolution button and
		/// label.
		/// </summary>
		public void FullScreenDown()
		{
			if (Application.platform == RuntimePlatform.WebGLPlayer) {
				if (!Screen.fullScreen) {
					Screen.fullScreen = true;
					FullS_step        = 1;
					if (Buttons.gameObject.activeInHierarchy) {
						foreach (var data in Buttons.Buttons) {
							data.Button.button.image.color = new Color(0.784f, 0.784f, 0.784f, 1);
							data.Button.button.enabled     = false;
						}

						foreach (var size in Resolutions) {
							if (size.TextL != null) {
								size.TextL.color = new Color(0.784f, 0.784f, 0.784f, 1);
							}

							if (size.TextR != null) {
								size.TextR.color = new Color(0.784f, 0.784f, 0.784f, 1);
							}
						}
					}
				}
			}
		}

		public void FullScreenUp()
		{
			if (Application.platform == RuntimePlatform.WebGLPlayer) {
				// Runs only if full screen was already on before this press; a press that just
				// entered full screen has FullS_step 1 and only resets it.
				if (Screen.fullScreen && FullS_step == 0) {
					if (Buttons.gameObject.activeInHierarchy) {
						foreach (var data in Buttons.Buttons) {
							data.Button.button.image.color = new Color(1, 1, 1, 1);
							data.Button.button.enabled     = true;
						}

						foreach (var size in Resolutions) {
							if (size.TextL != null) {
								size.TextL.color = new Color(1, 1, 1, 1);
							}

							if (size.TextR != null) {
								size.TextR.color = new Color(1, 1, 1, 1);
							}
						}
					}

					SetResolution(false);
				}
				FullS_step = 0;
			}
			else if (Application.platform == RuntimePlatform.WindowsWebPlayer) {
				if (Screen.fullScreen) {
					// Toggles between a fixed 1280x720 window and full screen at native size.
					Screen.SetResolution(1280, 720, false, PreferredRefreshRate);
				}
				else {
					Screen.SetResolution(nativeWidth, nativeHeight, true, PreferredRefreshRate);
				}
			}
			else {
				Screen.fullScreen = !Screen.fullScreen;
			}
		}

		public static string ResolutionToString(Resolution res)
		{
			return "w: " + res.width + " h: " + res.height + " r: " + res.refreshRate;
		}

		public void ChangeFixedResulution(Dropdown drop)
		{
			int index = drop.value;

			// The dropdown's option order must match the array cached in Awake; an out-of-range
			// value throws.
			var res = _resolutions[index];

			Screen.SetResolution(res.width, res.height, Screen.fullScreen);
		}

		Resolution GetNativeResolution()
		{
			// WebGL always treats 1920x1080 at 60 Hz as native.
			if (Application.platform == RuntimePlatform.WebGLPlayer) {
				return new Resolution {
					                      width         = 1920,
					                      height        = 1080,
					                      refreshRate   = 60
				                      };
			}
			else {
				// Elsewhere native is the listed resolution with most pixels, multiplied as long
				// to avoid int overflow; the strict comparison keeps the first of equal entries.
				long maxPixels   = 0;
				int  maxResIndex = -1;
				for (int i = 0; i < _resolutions.Length; i++)
				{
					long newPixels = (long)_resolutions[i].width * _resolutions[i].height;
					if (maxPixels < newPixels)
					{
						maxPixels = newPixels;
						maxResIndex = i;
					}
				}
				// An empty list leaves the index at -1, so the current resolution is used.
				if (maxResIndex < 0)
				{
					return Screen.currentResolution;
				}
				else
				{
					return _resolutions[maxResIndex];
				}
			}
		}

		void Awake()
		{
			_resolutions           = Screen.resolutions;
			Resolution nativeRes   = GetNativeResolution();
			nativeWidth            = nativeRes.width;
			nativeHeight           = nativeRes.height;
			inited = true;
		}

		void Start()
		{
			// A page already in full screen starts greyed and disabled, as FullScreenDown leaves
			// it.
			if (Application.platform == RuntimePlatform.WebGLPlayer && Screen.fullScreen) {
				if (Buttons.gameObject.activeInHierarchy) {
					foreach (var data in Buttons.Buttons) {
						data.Button.button.image.color = new Color(0.784f, 0.784f, 0.784f, 1);
						data.Button.button.enabled     = false;
					}

					foreach (var size in Resolutions) {
						if (size.TextL != null) {
							size.TextL.color = new Color(0.784f, 0.784f, 0.784f, 1);
						}

						if (size.TextR != null) {
							size.TextR.color = new Color(0.784f, 0.784f, 0.784f, 1);
						}
					}
				}
			}

			if (Application.platform != RuntimePlatform.WindowsWebPlayer) {
				int w, h; int matchIndex = -1;
				for (int i = 0; i < Resolutions.Length; i++)
				{
					var size = Resolutions[i];
					w        = nativeWidth * size.Mul / size.Div;
					h        = nativeHeight * size.Mul / size.Div;

					// TextL is dereferenced in both branches, so every entry needs it, unlike the
					// null-checked labels elsewhere.
					if (size.TextR == null) {
						size.TextL.text = w.ToString() + (AddSpace ? " X " : "X") + h.ToString();
					} else {
						size.TextL.text = w.ToString(); size.TextR.text = h.ToString();
					}
					
					// Only the first entry whose scaled size equals the current screen is
					// selected; native 1920x1080 with a 960x540 screen matches Mul 1, Div 2.
					if (w == Screen.width && h == Screen.height && matchIndex < 0) {
						Buttons.CurrentIndex = i;
						matchIndex           = i;
					}
				}

				if (matchIndex >= 0) {
					for (int j = 0; j < Buttons.Buttons.Length; j++) {
						ButtonSwitch data = Buttons.Buttons[j].Button;
						if (matchIndex == j) {
							// Coroutines on each switch are stopped before setting it, so only the
							// matched one ends on.
							data.StopAllCoroutines();
							data.On = true;
							data.StartValue = true;
						}
						else {
							data.StopAllCoroutines();
							data.On = false;
							data.StartValue = false;
						}
					}
				}

			}
		}

		void OnGUI()
		{
			AppUtility.ShowVersion();
		}
	}
}
