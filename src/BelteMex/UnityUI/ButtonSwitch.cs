/*
 * Turns an Image into a two-state switch or a sprite picker. The On setter shows its state in the
 * first way whose flag is set: UseDark swaps the Button's colour presets, UseFrame fades
 * FrameImage's alpha, and otherwise it picks the sprite Images[0] or Images[1]. Index,
 * IncreaseIndex and DecreaseIndex instead step through every sprite in Images. Awake caches the
 * Image and the Button, and the setters rely on that. Start then applies the normal colours and
 * any start values through the same setters.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using BelteMex.UI;
using SLua;

namespace BelteMex.UnityUI
{
	[RequireComponent(typeof(Image))]
	[CustomLuaClass]
	public class ButtonSwitch : MonoBehaviour {

		public Image image { get; private set; }
		
		public Button button { get; private set; }

		public Sprite[] Images;

		public WindowPopup Popup;

		[Serializable]
		public class ButtonColor
		{
			[Header("Normal")]
			public ColorBlock NormalColor = new ColorBlock
			{
				normalColor = new Color32(255, 255, 255, 255),
				highlightedColor = new Color32(255, 255, 255, 255),
				pressedColor = new Color32(128, 128, 128, 255),
				disabledColor = new Color32(128, 128, 128, 128),
				colorMultiplier = 1,
				fadeDuration = 0.1f
			};

			[Header("On")]
			public ColorBlock OnColor = new ColorBlock
			{
				normalColor = new Color32(255, 255, 255, 255),
				highlightedColor = new Color32(255, 255, 255, 255),
				pressedColor = new Color32(255, 255, 255, 255),
				disabledColor = new Color32(128, 128, 128, 128),
				colorMultiplier = 1,
				fadeDuration = 0.1f
			};

			[Header("Close")]
			public ColorBlock CloseColor = new ColorBlock
			{
				normalColor = new Color32(128, 128, 128, 255),
				highlightedColor = new Color32(128, 128, 128, 255),
				pressedColor = new Color32(128, 128, 128, 255),
				disabledColor = new Color32(128, 128, 128, 128),
				colorMultiplier = 1,
				fadeDuration = 0.1f
			};
		}
		public bool UseDark;
		public bool UseFrame;
		[SLua.DoNotToLua]
		public ButtonColor ButtonColorSettings;

		[Range(0.01f,10)]
		public float FrameDuriation = 0.1f;
		public Image FrameImage;
		System.Collections.IEnumerator fadeRoutine;

		/// <summary>
		/// Moves alpha from its current value toward 1 or 0 by deltaTime/FrameDuriation on each
		/// wait. With FrameDuriation 0.1 the step is about 0.1666, so a fade from 0 to 1 takes
		/// about six waits. The last assignment after each loop pins the exact end value, because t
		/// overshoots.
		/// </summary>
		IEnumerator FrameTween(bool bON)
		{

			float deltaTime = 0.01666f;
			float step = deltaTime/this.FrameDuriation;
			if(bON)
			{
				float t = FrameImage.color.a;
				while(t<1)
				{
					Color c = FrameImage.color;
					c.a = t;
					FrameImage.color = c;

					// Each wait is scaled by Time.timeScale.
					yield return new WaitForSeconds(deltaTime*Time.timeScale);

					t+=step;
				}
				Color c2 = FrameImage.color;
				c2.a = 1;
				FrameImage.color = c2;
			}
			else
			{
				float t = FrameImage.color.a;
				while(t>0)
				{
					Color c = FrameImage.color;
					c.a = t;
					FrameImage.color = c;

					yield return new WaitForSeconds(deltaTime*Time.timeScale);
					
					t-=step;
				}

				Color c2 = FrameImage.color;
				c2.a = 0;
				FrameImage.color = c2;
			}
			// Clearing this tells the On setter that no tween is left to stop.
			fadeRoutine = null;
		}
		private bool on;
		public bool On
		{
			get
			{
				return this.on;
			}

			set
			{
				this.on = value;
				if(this.UseDark)//如果使用不透明度區別開關
				{
					if(this.on)
					{
						this.button.colors = this.ButtonColorSettings.OnColor;
					}
					else
					{
						this.button.colors = this.ButtonColorSettings.CloseColor;
					}
				}
				else if(this.UseFrame)
				{
					// A coroutine cannot start on an inactive object, so the alpha is set at once
					// instead.
					if(gameObject.activeInHierarchy)
					{
						// Stops the previous tween so that two routines never write alpha at the
						// same time.
						if(fadeRoutine!=null)
						{
							StopCoroutine(fadeRoutine);
						}
						fadeRoutine = FrameTween(on);
						StartCoroutine(fadeRoutine);
					}
					else
					{
						Color c = this.FrameImage.color;
						c.a = on?1:0;
						this.FrameImage.color = c;
					}
				}
				else
				{
					// Sprite mode needs at least two entries in Images.
					this.image.sprite = this.on?this.Images[1]:this.Images[0];
				}
			}
		}

		public bool UseStartValue = true;

		public bool StartValue;

		public bool UseIntStartValue;
		public int IntStartValue;

		int index;
		public int Index
		{
			get
			{
				return this.index;
			}

			set
			{
				// Clamps into the sprite range; with 3 sprites, a value of 5 gives 2. With an
				// empty Images, Clamp(x, 0, -1) yields 0 or -1, and the check below then skips the
				// sprite write.
				this.index = Mathf.Clamp(value,0,this.Images.Length-1);
				if(this.index>=0&&this.index<this.Images.Length)
				{
					this.image.sprite = this.Images[this.index];
				}
			}
		}

		public void SwitchPopup()
		{
			this.On = Popup.State;
		}

		public void SwitchPopup(bool val)
		{
			this.On = val;
		}

		public void Switch()
		{
			this.On = !this.On;
		}

		public void IncreaseIndex()
		{
			// Wraps forward; with 3 sprites, index 2 becomes 0. An empty Images divides by zero
			// here.
			this.index = (this.index+1)%this.Images.Length;
			if(this.index>=0&&this.index<this.Images.Length)
			{
				this.image.sprite = this.Images[this.index];
			}
		}

		public void DecreaseIndex()
		{
			// Adding Length before the modulo keeps the result non-negative, because C# % keeps
			// the sign; index 0 with 3 sprites gives 2.
			this.index = (this.index-1+this.Images.Length)%this.Images.Length;
			if(this.index>=0&&this.index<this.Images.Length)
			{
				this.image.sprite = this.Images[this.index];
			}
		}

		// Use this for initialization
		void Awake () 
		{
			// Button is not a required component, so it may be null; On with UseDark dereferences
			// it, and Start sets its colours only when it exists.
			this.image = GetComponent<Image>();
			this.button = GetComponent<Button>();
		}

		void Start () {

			// With UseDark on, the colours are left to the On setter, which picks OnColor or
			// CloseColor.
			if(!this.UseDark && this.button != null)
				this.button.colors= this.ButtonColorSettings.NormalColor;

			if(this.UseStartValue)
			{
				// Goes through the setter so the visuals match the start value.
				this.On = this.StartValue;
			}
			if(this.UseIntStartValue)
			{
				// Runs after On, so in sprite mode the Index sprite is the one that stays shown
				// when both start values are used.
				this.Index = this.IntStartValue;
			}
		}
		
		// Update is called once per frame
		void Update () {
		
		}
	}
}
