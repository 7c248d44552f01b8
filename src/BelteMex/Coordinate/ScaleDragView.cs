/*
 * Controls a pannable, zoomable content rectangle with three modes: none, move and scale. The
 * buttons and SwitchMode change Mode, and ModeChange toggles which drag image is active and sets
 * the cursor. UpdateData, marked for the SLua binding along with Scale and the pan bounds, turns
 * the handle positions into state: in move mode it clamps Drag's pan, otherwise it maps the
 * ScaleDrag handle to an exponential Scale and rescales Drag. StartCo sizes the rectangles from
 * the canvas reference resolution once the first frame ends.
 */
using UnityEngine;
using System.Collections;
using BelteMex;
using BelteMex.UnityUI;
using UnityEngine.UI;
using SLua;

namespace BelteMex.Coordinate
{
	[CustomLuaClass(Inclusive = true)]
	public class ScaleDragView : MonoBehaviour 
	{
		public RectTransform Frame;
		public RectTransform Drag;
		public RectTransform DragBackground;
		public RectTransform ScaleDrag;
		public float MoveItemScale = 3;

		[HideInInspector]
		public float MaxScale = 2;
		[HideInInspector]
		public float MinScale = 1;
		
		[DoToLua]
		public float Scale = 1;
		[DoToLua]
		public float Offset = 0;
		
		public bool ScaleDragVertival = true;
		public float ScaleDragXMin = 0;
		public float ScaleDragXMax = 512;
		public float ScaleDragY = 0;
		
		public bool ClampMove = true;
		public float ScaleToWindow = 1;
		/// <summary>
		/// Handle distance that doubles Scale; see UpdateData.
		/// </summary>
		public float ScaleDoubleUint = 128f;

		public bool UpdateCursor;
		public Texture2D CursorImageMove;
		public Texture2D CursorImageMoveDragging;
		public Texture2D CursorImageScale;

		public CanvasScaler ResolutionInfo;
		public ButtonSwitch ButtonMode;
		public ButtonSwitch ButtonMove;
		public ButtonSwitch ButtonScale;
		public Image DragImage;
		public Image ScaleDragImage;
		
		[DoToLua]
		public Vector2 OffsetMax
		{
			get
			{
				return new Vector2(
					Frame.sizeDelta.x * (Scale - ScaleToWindow) / 2,
					Frame.sizeDelta.y * (Scale - ScaleToWindow) / 2
				);
			}
		}
		
		[DoToLua]
		public Vector2 OffsetMin 
		{
			get
			{
				return new Vector2(
					-Frame.sizeDelta.x * (Scale - ScaleToWindow) / 2,
					-Frame.sizeDelta.y * (Scale - ScaleToWindow) / 2
				);
			}
		}
		
		[CustomLuaClass]
		public enum DragMode
		{
			None,
			Scale,
			Move
		}
		[DoToLua]
		public DragMode Mode = DragMode.None;
		
		void Awake()
		{
		}

		// Use this for initialization
		void Start() 
		{
			// Syncs the mode button to the initial Mode before any click.
			if (ButtonMode != null)
				ButtonMode.Index = (int)Mode;
			StartCoroutine (StartCo ());
		}

		private void ModeChange()
		{
			// Only one of the two drag images is enabled per mode, and none in None.
			if(Mode == DragMode.Scale)
			{
				DragImage.enabled = false;
				ScaleDragImage.enabled = true;
				if (UpdateCursor)
				{
					Cursor.SetCursor (CursorImageScale, Vector2.zero, CursorMode.Auto);
				}
			}
			else if(Mode == DragMode.Move)
			{
				DragImage.enabled = true;
				ScaleDragImage.enabled = false;
				if (UpdateCursor)
				{
					Cursor.SetCursor (CursorImageMove, Vector2.zero, CursorMode.Auto);
				}
			}
			else
			{
				DragImage.enabled = false;
				ScaleDragImage.enabled = false;
				if (UpdateCursor)
				{
					Cursor.SetCursor (null, Vector2.zero, CursorMode.Auto);
				}
			}
		}

		public void MoveDragStart()
		{
			if(UpdateCursor)
				Cursor.SetCursor (CursorImageMoveDragging, Vector2.zero, CursorMode.Auto);
		}

		public void MoveDragEnd()
		{
			if(UpdateCursor)
				Cursor.SetCursor (CursorImageMove, Vector2.zero, CursorMode.Auto);
		}
		
		[DoToLua]
		public void ClearAllButton()
		{
			// While inactive this returns early, leaving Mode and the buttons unchanged.
			if (!gameObject.activeInHierarchy)
				return;
			Mode = DragMode.None;
			ButtonMove.On = false;
			ButtonScale.On = false;
			ModeChange ();
		}

		[DoToLua]
		public void ButtonMoveClick()
		{
			// Move toggles off when already active, and from Scale it switches over and clears the
			// scale button; with ButtonScaleClick this keeps at most one of the two buttons on.
			switch (Mode)
			{
			case DragMode.None:
				Mode = DragMode.Move;
				ButtonMove.On = true;
				break;
			case DragMode.Move:
				Mode = DragMode.None;
				ButtonMove.On = false;
				break;
			case DragMode.Scale:
				Mode = DragMode.Move;
				ButtonMove.On = true;
				ButtonScale.On = false;
				break;
			}
			
			ModeChange ();
		}

		[DoToLua]
		public void ButtonScaleClick()
		{
			switch (Mode)
			{
			case DragMode.None:
				Mode = DragMode.Scale;
				ButtonScale.On = true;
				break;
			case DragMode.Move:
				Mode = DragMode.Scale;
				ButtonMove.On = false;
				ButtonScale.On = true;
				break;
			case DragMode.Scale:
				Mode = DragMode.None;
				ButtonScale.On = false;
				break;
			}
			
			ModeChange ();
		}

		[DoToLua]
		public void SwitchMode()
		{
			if(ButtonMode != null)
			{
				// Cycles None, Scale, Move and back; the modulo by Move + 1 = 3 wraps Move (2) to
				// None (0).
				Mode =  (DragMode)(((int)Mode + 1) % ((int)DragMode.Move + 1));
				ModeChange ();
				ButtonMode.Index = (int)Mode;
			}
		}

		[DoToLua]
		public void UpdateData()
		{
			// In move mode only the pan is clamped and Scale is left as is.
			if (Mode == DragMode.Move)
			{
				Vector2 pos = Drag.anchoredPosition;
				Vector2 offsetMax = OffsetMax;
				Vector2 offsetMin = OffsetMin;
				if (ClampMove)
				{
					Drag.anchoredPosition = new Vector2(
						Mathf.Clamp (pos.x, offsetMin.x, offsetMax.x),
						Mathf.Clamp (pos.y, offsetMin.y, offsetMax.y)
						);
				}
				else
				{
					Drag.anchoredPosition = pos;
				}
			}
			else
			{
				//Scaling.
				float preScale = Scale;
				Vector2 pre = ScaleDrag.anchoredPosition;
				// The handle is clamped to ScaleDragXMin..ScaleDragXMax along its axis, which is y
				// when vertical, and pinned to ScaleDragY on the other. Scale = 2^(pos /
				// ScaleDoubleUint): with 128, position 0 gives 1, 128 gives 2 and 512 gives 16.
				if (ScaleDragVertival)
				{
                    ScaleDrag.anchoredPosition = new Vector2(ScaleDragY, Mathf.Clamp(pre.y, ScaleDragXMin, ScaleDragXMax));
					Scale = Mathf.Pow(2, ScaleDrag.anchoredPosition.y / ScaleDoubleUint);
				}
				else
				{
                    ScaleDrag.anchoredPosition = new Vector2(Mathf.Clamp(pre.x, ScaleDragXMin, ScaleDragXMax), ScaleDragY);
					Scale = Mathf.Pow(2, ScaleDrag.anchoredPosition.x / ScaleDoubleUint);
				}	

				//Move
				Vector2 preMove = Drag.anchoredPosition;
				//Keep scale center
				preMove /= preScale;
				// With the division above, the pan is scaled by Scale / preScale, e.g. pan 100 at
				// scale 2 becomes 200 at scale 4.
				preMove *= Scale;
				// Bounds are read after Scale changes, so they match the new zoom.
				Vector2 offsetMax = OffsetMax;
				Vector2 offsetMin = OffsetMin;
				
				//transform scale
				Drag.localScale = new Vector3 (Scale, Scale, 1);
				
				if (ClampMove)
				{
					Drag.anchoredPosition = new Vector2(
						Mathf.Clamp (preMove.x, offsetMin.x, offsetMax.x),
						Mathf.Clamp (preMove.y, offsetMin.y, offsetMax.y)
						);
				}
				else
				{
					Drag.anchoredPosition = preMove;
				}
			}		
			
		}

		IEnumerator StartCo()
		{
			yield return new WaitForEndOfFrame ();
			// Sizes are set after the first frame ends; Drag becomes MoveItemScale times the
			// reference resolution, e.g. 1920x1080 at 3 gives 5760x3240, and Frame and the
			// background copy it.
			Drag.sizeDelta = ResolutionInfo.referenceResolution * MoveItemScale;
			if (DragBackground != null)
			{
				DragBackground.sizeDelta = Drag.sizeDelta;
			}
			Frame.sizeDelta = Drag.sizeDelta;
			// The scale track keeps its width and gets four times the reference height.
			ScaleDrag.sizeDelta = new Vector2 (ScaleDrag.sizeDelta.x, ResolutionInfo.referenceResolution.y * 4);
		}
	}
}
