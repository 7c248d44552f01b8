/*
 * Drives a slider whose Value runs from Base to Base + Range. Pointer presses and moves turn a
 * knob drag or a click on the track into a new Value, and the step methods add or subtract
 * ClickAmount. Every change goes through Actions, where an optional callback may replace the
 * value, then UpdateControl and UpdateEnergy redraw the knob and the fill bar from Value. Start
 * must run before input, because it builds the callback delegates and the press and release colour
 * tweens.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using BelteMex.Tween;
using System;

namespace BelteMex.UnityUI
{
	[ExecuteInEditMode]
	[SLua.CustomLuaClass(Inclusive = true)]
	public class Slider
		: UIParentItem
	{
		[ProgramTool.ObjectField("UIRoot")]
		public GameObject UIRoot;
		[ProgramTool.ObjectField("UIDrag")]
		public UIDrag UIDrag;
		[ProgramTool.ObjectField("ToClearEventTarget")]
		public UIDrag ToClearEventTarget;
		[ProgramTool.ObjectField("DoClearEvent")]
		public bool DoClearEvent = false;


		[ProgramTool.ObjectField("SliderControl")]
		public Image SliderControl;
		[ProgramTool.ObjectField("SliderCenter")]
		public Image SliderCenter;
		[ProgramTool.ObjectField("SliderImage")]
		public Image[] SliderImage;
		[ProgramTool.ObjectField("SliderPositive")]
		public Image SliderPositive;
		[ProgramTool.ObjectField("SliderNegtive")]
		public Image SliderNegtive;
		[ProgramTool.ObjectField("SliderEnergy")]
		public Image SliderEnergy;

		[ProgramTool.ObjectField("StartPosition")]
		[SLua.DoToLua]
		public Vector2 StartPosition;
		[ProgramTool.ObjectField("EndPosition")]
		[SLua.DoToLua]
		public Vector2 EndPosition;

		[ProgramTool.ObjectField("Range")]
		[SLua.DoToLua]
		public float Range = 100.0f;
		[ProgramTool.ObjectField("Value")]
		[SLua.DoToLua]
		public float Value;
		[ProgramTool.ObjectField("Base")]
		[SLua.DoToLua]
		public float Base;

		[ProgramTool.ObjectField("ClickAmount")]
		[SLua.DoToLua]
		public float ClickAmount = 5.0f;

		[ProgramTool.ObjectField("Opposite")]
		public bool Opposite;
		public enum SliderStyle
		{
			Horizontal,
			Vertical
		}
		[ProgramTool.ObjectField("Style")]
		public SliderStyle Style = SliderStyle.Vertical;
		// Size Delta
		[ProgramTool.ObjectField("MinDelta")]
		public Vector2 MinDelta;
		[ProgramTool.ObjectField("MaxDelta")]
		public Vector2 MaxDelta;

		[ProgramTool.ObjectField("DownColor")]
		public Color DownColor = new Color(0.8f, 0.8f, 0.8f);
		[ProgramTool.ObjectField("DownTime")]
		public float DownTime = 0.2f;

		public UnityEvent OnSetActionName;
		public DelegateInformation OnChangeValueInfo;
		public Func<float, float, float> OnChangeValue;

		public DelegateInformation[] OnMouseDownInfo;
		public DelegateInformation[] OnMouseUpInfo;

		public event System.Action OnMouseDown;
		public event System.Action OnMouseUp;

		Canvas UIRootCanvas;
		Camera ViewCamera;
		UnityEngine.UI.GraphicRaycaster uiRaycaster;

		TweenParameter pressTween;
		TweenParameter releaseTween;
		[UnityEngine.SerializeField]
		private int WLbody = -1;
		[UnityEngine.SerializeField]
		private int WLctrl = -1;

		/// <summary>
		/// Falls back to this GameObject as UI root and takes its UIDrag for coordinate conversion.
		/// The callback and the mouse events exist only after this runs.
		/// </summary>
		void Start()
		{
			if (UIRoot == null)
			{
				UIRoot = gameObject;
			}
			UIRootCanvas = UIRoot.GetComponent<Canvas>();
			uiRaycaster = UIRoot.GetComponent<UnityEngine.UI.GraphicRaycaster>();
			if (UIDrag == null)
			{
				UIDrag = UIRoot.GetComponent<UIDrag>();
			}
			OnChangeValue = OnChangeValueInfo.DelegateMethod<Func<float, float, float>>();
			foreach (var info in OnMouseDownInfo)
			{
				OnMouseDown += info.DelegateMethod<System.Action>();
			}
			foreach (var info in OnMouseUpInfo)
			{
				OnMouseUp += info.DelegateMethod<System.Action>();
			}

			UpdateControl();
			UpdateEnergy();

			// The knob colour is captured before the tweens are built, so releasing fades back to
			// the authored colour rather than to DownColor.
			startColor = SliderControl.color;

			pressTween = SliderControl.CreateTween(DownTime, (o, t, s)=>
			{
				SliderControl.color = Color.Lerp(startColor, DownColor, t);

			}, TweenFunctionType.linear, null);
			releaseTween = SliderControl.CreateTween(DownTime, (o, t, s) =>
			{
				SliderControl.color = Color.Lerp(DownColor, startColor, t);

			}, TweenFunctionType.linear, null);
		}

		[SLua.DoToLua]
		public bool IsClick
		{
			get
			{
				return isClick;
			}
		}

		[SLua.DoToLua]
		public bool OnControlDragging
		{
			get
			{
				return onControlDragging;
			}
		}

		/// <summary>
		/// Sizes the fill to the filled share of the usable track, which is the centre size minus
		/// MinDelta plus MaxDelta. It then shifts the fill by half the unfilled length so that one
		/// edge stays put. Nothing changes unless both images are set.
		/// </summary>
		[SLua.DoToLua]
		public void UpdateEnergy()
		{
			if (SliderEnergy != null && SliderCenter != null)
			{
				if (Style == SliderStyle.Vertical)
				{
					float x = SliderEnergy.rectTransform.sizeDelta.x;
					// Example: centre height 200, MinDelta.y 10 and MaxDelta.y -10 give a track of
					// 180. With Value - Base = 50 and Range 100, y is 90, and the offset is (90 -
					// 180) / 2 = -45, or +45 when Opposite.
					float y = (Value - Base) / Range * (SliderCenter.rectTransform.sizeDelta.y - MinDelta.y + MaxDelta.y);
					SliderEnergy.rectTransform.sizeDelta = new Vector2(x, y);
					Vector3 position = SliderEnergy.rectTransform.anchoredPosition3D;
					if (Opposite)
					{
						position.y = (SliderCenter.rectTransform.sizeDelta.y - MinDelta.y + MaxDelta.y - y) / 2;
					}
					else
					{
						position.y = (y - (SliderCenter.rectTransform.sizeDelta.y - MinDelta.y + MaxDelta.y))/ 2;
					}
					SliderEnergy.rectTransform.anchoredPosition3D = position;
				}
				else
				{
					float x = (Value - Base) / Range * (SliderCenter.rectTransform.sizeDelta.x - MinDelta.x + MaxDelta.x);
					float y = SliderEnergy.rectTransform.sizeDelta.y;
					SliderEnergy.rectTransform.sizeDelta = new Vector2(x, y);
					Vector3 position = SliderEnergy.rectTransform.anchoredPosition3D;
					if (Opposite)
					{
						position.x = (SliderCenter.rectTransform.sizeDelta.x - MinDelta.x + MaxDelta.x - x) / 2;
					}
					else
					{
						position.x = (x - (SliderCenter.rectTransform.sizeDelta.x - MinDelta.x + MaxDelta.x)) / 2;
					}
					SliderEnergy.rectTransform.anchoredPosition3D = position;
				}
			}
		}

		/// <summary>
		/// When a callback exists, OnSetActionName fires first and then the callback's return value
		/// replaces Value. This is why the callers redraw only after this returns.
		/// </summary>
		private void Actions(float val,float old)
		{
			if (OnChangeValue != null)
			{
				OnSetActionName.Invoke();
				Value = OnChangeValue(val, old);
			}

			// Runs on every change, whether or not a callback is set.
			if (ToClearEventTarget != null && DoClearEvent)
			{
				ToClearEventTarget.ClearEvent();
			}
		}

		/// <summary>
		/// True from a press that hit the knob or the track until the next mouse-up; only then does
		/// OnMouseUp fire.
		/// </summary>
		bool isClick = false;

		bool onControlDragging = false;

		/// <summary>
		/// Hold the press point in knob space and the knob position at press time, so that dragging
		/// moves the knob by the pointer's delta.
		/// </summary>
		Vector2 downPoint;
		Vector2 sliderControlStartPos;

		/// <summary>
		/// Converts the pointer into SliderCenter space and clamps it to the span from -size/2 +
		/// MinDelta to size/2 + MaxDelta. Its fraction along that span, times Range, gives Value.
		/// </summary>
		void onUpdateCenter(Vector2 mousePoint)
		{
			Vector2 mousePos = UIDrag.TransformMouseCurrent(mousePoint, SliderCenter.gameObject);
			Vector2 min = -SliderCenter.rectTransform.sizeDelta / 2;
			Vector2 max = SliderCenter.rectTransform.sizeDelta / 2;
			Vector2 lower = min;
			// 宽高比
			min = lower + Vector2.Scale(max - lower, new Vector2(MinDelta.x / SliderCenter.rectTransform.sizeDelta.x, MinDelta.y / SliderCenter.rectTransform.sizeDelta.y));
			max = lower + Vector2.Scale(max - lower, new Vector2((1.0f + MaxDelta.x / SliderCenter.rectTransform.sizeDelta.x), (1.0f + MaxDelta.y / SliderCenter.rectTransform.sizeDelta.y)));
			float mouse, maxV, minV;
			if (Style == SliderStyle.Vertical)
			{
				maxV = max.y;
				minV = min.y;
				mouse = mousePos.y;
			}
			else
			{
				maxV = max.x;
				minV = min.x;
				mouse = mousePos.x;
			}
			if (mouse < minV)
			{
				mouse = minV;
			}
			if (mouse > maxV)
			{
				mouse = maxV;
			}

			// Example: height 200, MinDelta 10 and MaxDelta -10 give the span -90..90. A pointer
			// at 45 is 0.75 of the way along, so Value is Base + 75 with Range 100, or Base + 25
			// when Opposite.
			if (Opposite)
			{
				Value = Base + (1.0f - (mouse - minV) / (maxV - minV)) * Range;
			}
			else
			{
				Value = Base + (mouse - minV) / (maxV - minV) * Range;
			}
		}

		/// <summary>
		/// A knob drag turns the knob's displacement into Value. Otherwise the pointer's place on
		/// the track sets Value directly.
		/// </summary>
		public override void OnUpdateMouseMove()
		{
			Vector2 mousePoint = Input.mousePosition;
			float oldValue = Value;
			if (onControlDragging)
			{
				Vector2 mousePos = UIDrag.TransformMouse(mousePoint, SliderControl.gameObject);
				Vector2 mouseDelta = mousePos - downPoint;
				// The knob moves unclamped here. The clamp below limits only the computed value,
				// and UpdateControl afterwards repositions the knob from Value, which pulls it
				// back between the ends.
				SliderControl.rectTransform.anchoredPosition = sliderControlStartPos + mouseDelta;

				float pos, start, end;
				if (Style == SliderStyle.Vertical)
				{
					pos = SliderControl.rectTransform.anchoredPosition.y;
					start = StartPosition.y;
					end = EndPosition.y;
				}
				else
				{
					pos = SliderControl.rectTransform.anchoredPosition.x;
					start = StartPosition.x;
					end = EndPosition.x;
				}
				// Swapping the ends mirrors UpdateControl's Opposite branch. Example: start -100,
				// end 100 and pos 50 give Base + 0.75 * Range, or 0.25 when swapped.
				if (Opposite)
				{
					var tmp = start;
					start = end;
					end = tmp;
				}
				var max = Mathf.Max(start, end);
				var min = Mathf.Min(start, end);
				if(pos > max)
				{
					pos = max;
				}
				if (pos < min)
				{
					pos = min;
				}
				Value = Base + (pos - start) / (end - start) * Range;

			}
			else
			{
				onUpdateCenter(mousePoint);
			}
			Actions(Value, oldValue);
			UpdateControl();
			UpdateEnergy();
		}

		/// <summary>
		/// Returns true only for a hit on the knob or the track. A knob hit records the drag
		/// origin. A track hit sets Value at once. The release tween is stopped before the press
		/// tween starts, so the two fades never overlap.
		/// </summary>
		public override bool OnUpdateMouseDown(RaycastResult raycastInfo)
		{
			Vector2 mousePoint = Input.mousePosition;

			bool hit = false;
			if (raycastInfo.gameObject == SliderControl.gameObject)
			{
				// 在滑块上
				if (OnMouseDown != null) OnMouseDown();

				isClick = true;
				onControlDragging = true;

				downPoint = UIDrag.TransformMouse(mousePoint, SliderControl.gameObject);
				sliderControlStartPos = SliderControl.rectTransform.anchoredPosition;
				hit = true;
			}
			else if(raycastInfo.gameObject == SliderCenter.gameObject)
			{
				if (OnMouseDown != null) OnMouseDown();

				isClick = true;
				onControlDragging = false;
				hit = true;
				float oldValue = Value;
				onUpdateCenter(mousePoint);
				Actions(Value, oldValue);
				UpdateEnergy();

			}
			if (hit)
			{
				releaseTween.StopTween();
				pressTween.StartTween();
				UpdateControl();
			}
			return hit;
		}

		/// <summary>
		/// OnMouseUp fires only after a hit, but the release fade always plays.
		/// </summary>
		public override void OnUpdateMouseUp()
		{
			
			if (isClick)
			{
				if (OnMouseUp != null) OnMouseUp();
			}
			pressTween.StopTween();
			releaseTween.StartTween();
			isClick = false;
		}

		/// <summary>
		/// Interpolates the knob from StartPosition to EndPosition at (Value - Base) / Range,
		/// reversed when Opposite. The result is unclamped.
		/// </summary>
		[SLua.DoToLua]
		public void UpdateControl()
		{
			if (Opposite)
			{
				SliderControl.rectTransform.anchoredPosition = EndPosition + (StartPosition - EndPosition)*((Value - Base ) /Range);
			}
			else
			{
				SliderControl.rectTransform.anchoredPosition = StartPosition + (EndPosition - StartPosition) * ((Value - Base) / Range);
			}
		}

		/// <summary>
		/// Same as OpClick.
		/// </summary>
		[SLua.DoToLua]
		public void PosClick()
		{
			OpClick();
		}
		/// <summary>
		/// Adds ClickAmount, capped at Base + Range.
		/// </summary>
		[SLua.DoToLua]
		public void OpClick()
		{
			float oldValue = Value;
			Value += ClickAmount;
			if (Value > Range + Base)
			{
				Value = Range + Base;
			}
			Actions(Value, oldValue);
			UpdateControl();
			UpdateEnergy();
		}
		/// <summary>
		/// Subtracts ClickAmount, floored at Base.
		/// </summary>
		[SLua.DoToLua]
		public void NegClick()
		{
			float oldValue = Value;
			Value -= ClickAmount;
			if (Value < Base)
			{
				Value = Base;
			}
			Actions(Value, oldValue);
			UpdateControl();
			UpdateEnergy();
		}
		Color startColor;
	}
}
