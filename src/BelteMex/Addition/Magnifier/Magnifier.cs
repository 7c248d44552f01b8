/*
 * Runs an on-screen magnifier built from a draggable lens (DragBody), a target marker (Target),
 * two connector lines and a corner scale handle, all grouped under MagnifierRoot. Opening and
 * closing are tweens on ScaleRoot's scale. Closing moves the parts under ScaleRoot so they shrink
 * together, and opening moves them back at the end and re-enables dragging. isDone blocks the
 * position setters while a tween runs. UpdateLine must run after any size or position change so
 * the lines are rebuilt from both centres and radii.
 */
using UnityEngine;
using UnityEngine.UI;
using BelteMex.UnityUI;
using BelteMex.Tween;

namespace BelteMex.Addition.Magnifier
{
	public partial class Magnifier : MonoBehaviour
	{
		public RectTransform 	MagnifierRoot,
								DragBody,
								Target,
								ScaleRoot,
								Frame;
		public float			RadiusMagnifier,
								RadiusTarget;
		public float 			Min 				=   80,
								Max	  				=  220;
		public Image 			LineA, LineB;
		public RectTransform 	ScaleControl;
		public float 			ScaleControlOutOffset = 38.98066f;
		public UnityEngine.Events.UnityEvent	LineUpdateEvent;
		public float			TweenTime 			=	1f;

		[UnityEngine.SerializeField]
		public bool bIsExpanded = true;

		UIDragElement 			dragTarget;
		UIDragElement 			dragBody;
		UIDragElement 			dragScaleControl;

		TweenParameter 			tpScaleExpand;
		TweenParameter 			tpScaleClose;

		public float			Radius		{ get{ return 1; } }

		public const float 		HalfSqrt2 = 0.70710677f;
		public const float 		Sqrt2 = 1.4142135f;

		private Vector2 		curMagPos;

		public UnityEngine.Events.UnityEvent OnEndOfOpening;
		bool 					isDone = true;

		void Start ()
		{
			tpScaleExpand	=	this.CreateTween(TweenTime,(o,t,s) => 
			{
				ScaleRoot.localScale = new Vector3(t,t,t);
			},TweenFunctionType.easeOutBack);

			tpScaleExpand.StartAction 	= (x) =>
			{
				// DragBody is under ScaleRoot here, so subtracting ScaleRoot's position turns the
				// lens position saved at close into an offset from ScaleRoot, and the lens grows
				// back out to that spot.
				DragBody.anchoredPosition = curMagPos-ScaleRoot.anchoredPosition;
				UpdateLine();
				isDone			= false;
			};

			tpScaleExpand.FinalAction	= (x) =>
			{
				// Setting parent keeps world positions, so the parts stay where the full-size
				// ScaleRoot left them, and dragging is allowed only from here on.
				Target.parent 			= 	MagnifierRoot;
				LineA.transform.parent 	= 	MagnifierRoot;
				LineB.transform.parent 	= 	MagnifierRoot;
				DragBody.parent 		= 	MagnifierRoot;
				dragTarget.Dragable 	= 	true;
				dragBody.Dragable		=	true;
				dragScaleControl.Dragable 	= true;
				isDone 					= 	true;
				OnEndOfOpening.Invoke();
			};

			tpScaleClose	=	this.CreateTween(TweenTime,(o,t,s) => 
			{
				// The scale is clamped at zero so a negative tween value never mirrors the parts.
				float tt = Mathf.Max(t,0);
				ScaleRoot.localScale = new Vector3(tt,tt,tt);
			},TweenFunctionType.easeInBack);
			tpScaleClose.Start = 1;
			tpScaleClose.End = 0;


			tpScaleClose.StartAction 	= (x) =>
			{
				// The position is saved only when no tween is running, so if closing interrupts an
				// opening, the last settled position is kept instead of one from mid-animation.
				if(isDone)		curMagPos 				= 	DragBody.anchoredPosition;
				dragTarget.Dragable 	= 	false;
				dragBody.Dragable		=	false;
				dragScaleControl.Dragable 	= 	false;
				Target.parent 			= 	ScaleRoot;
				LineA.transform.parent 	= 	ScaleRoot;
				LineB.transform.parent 	= 	ScaleRoot;
				DragBody.parent 		= 	ScaleRoot;
				isDone 					= 	false;
			};

			tpScaleClose.FinalAction	= (x) =>
			{
				isDone 					= 	true;
			};

			dragTarget		=	Target.GetComponent<UIDragElement>();
			dragBody		=	DragBody.GetComponent<UIDragElement>();
			dragScaleControl=	ScaleControl.GetComponent<UIDragElement>();

			UpdateLine();
			OnTargetDrag();
			
			// bIsExpanded is forced false so the first instant call always acts.
			// _DoScale(true,true) snaps open and reparents to MagnifierRoot, and the second call
			// then closes instantly only when the inspector value was false.
			bool orgIsExpanded 	= bIsExpanded;
			bIsExpanded 		= false;

			_DoScale(true,true);
			_DoScale(orgIsExpanded,true);
		}

		public bool IsDone		{ get { return isDone; } }
		public bool IsExpanded	{ get { return bIsExpanded; } }

		public void SetTargetPosition(Transform obj)
		{
			if(isDone)
			{
				if(IsExpanded)
				{
					Target.position = obj.position;
					UpdateLine();		
					OnTargetDrag();
				}
				else
				{
					ScaleRoot.position = obj.position;
				}
			}
		}
		
		public void SetTargetLocalPosition(Vector3 pos)
		{
			if(isDone)
			{
			
				if(IsExpanded)
				{
					Target.localPosition = pos;
					UpdateLine();		
					OnTargetDrag();
				}
				else
				{

					ScaleRoot.localPosition = pos;
				}
			}
		}


		public void DoScale()
		{
			DoScale(!bIsExpanded);
		}


		public void DoScale(bool expanded)
		{
			_DoScale(expanded,false);

		}

		void _DoScale(bool expanded,bool noAnimation)
		{
		
			// Both branches act only when the state changes, so a repeat request does nothing.
			// Instant mode sets scale and parents directly and skips the tween actions and isDone.
			if(noAnimation && bIsExpanded!=expanded)
			{
				bIsExpanded 			= expanded;
				if(expanded)
				{
					ScaleRoot.localScale = new Vector3(1,1,1);

					Target.parent 			= 	MagnifierRoot;
					LineA.transform.parent 	= 	MagnifierRoot;
					LineB.transform.parent 	= 	MagnifierRoot;
					DragBody.parent 		= 	MagnifierRoot;
				}
				else
				{
					curMagPos 				= 	DragBody.anchoredPosition;
					Target.parent 			= 	ScaleRoot;
					LineA.transform.parent 	= 	ScaleRoot;
					LineB.transform.parent 	= 	ScaleRoot;
					DragBody.parent 		= 	ScaleRoot;
					ScaleRoot.localScale = new Vector3(0,0,0);
				}
			
			}
			else if(bIsExpanded!=expanded)
			{
				bIsExpanded 			= expanded;
				if(expanded)
				{
					// The opposite tween is stopped first so the two never drive ScaleRoot's scale
					// at once.
					tpScaleClose.StopTween();
					tpScaleExpand.StartTween();
				}
				else
				{
					tpScaleExpand.StopTween();
					tpScaleClose.StartTween();
				}
			}
		}


		public static void SetLineImage(Image img,Vector2 p1,Vector2 p2)
		{
			// The image is placed at p1, its width becomes the length and its z rotation the
			// angle. For example, p1 (0,0) and p2 (3,4) give width 5 and about 53.13 degrees,
			// while segments shorter than 0.001 are hidden.
			if(Vector2.Distance(p1,p2)<0.001f)
			{
				img.enabled 	= 	false;
			}
			else
			{
				img.enabled 	= 	true;
				RectTransform imgRect 		= 	img.rectTransform;
				imgRect.anchoredPosition 	= 	p1;
				Vector2 imgSizeOffset		=	imgRect.sizeDelta;
				Vector2 normal				=	p2-p1;

				imgSizeOffset.x 			= 	Vector2.Distance(p1,p2);
				imgRect.sizeDelta			= 	imgSizeOffset;
				float ang 					= 	Mathf.Atan2(normal.y,normal.x)*Mathf.Rad2Deg;
				imgRect.localEulerAngles	=	new Vector3(0,0,ang);
			}

		}


		public bool CheckRange(Transform tr,Vector2 offset)
		{
			RectTransform sizeRect = tr as RectTransform;
			// For a 100 by 100 rect the diagonal is about 141.4, so an offset up to about 50
			// passes.
			return offset.magnitude <= sizeRect.sizeDelta.magnitude*HalfSqrt2/2f;
		}

		public void UpdateLine()
		{
			// Diagonal times HalfSqrt2 gives the side of a square, so for 200 by 200 the diagonal
			// 282.8 gives 200, and halving that gives a radius of 100.
			RadiusMagnifier			=	DragBody.sizeDelta.magnitude	*	HalfSqrt2	*	0.5f;
			RadiusTarget			=	Target.sizeDelta.magnitude 		*	HalfSqrt2	*	0.5f;
			Vector2 pa,pb;

				Vector2 p1 = DragBody.anchoredPosition;
				Vector2 p2 = Target.anchoredPosition;
				Line(0,p1,p2,RadiusMagnifier,RadiusTarget,out pa,out pb);
				SetLineImage(LineA,pa,pb);

				Line(1,p1,p2,RadiusMagnifier,RadiusTarget,out pa,out pb);
				SetLineImage(LineB,pa,pb);

		}

		public void UpdateIfOpened()
		{
			// The target's Dragable is set true when an opening tween ends and false when closing
			// starts, so the event is skipped while closing or closed.
			if(dragTarget.Dragable == true)
			{
					LineUpdateEvent.Invoke();
			}
		}

		public void OnTargetDrag()
		{
			// ScaleRoot follows the target, so closing shrinks every part toward the target's
			// position.
			ScaleRoot.anchoredPosition = Target.anchoredPosition;
		}
		public void OnScaleControlDrag(Vector2 offset)
		{
			// The handle is snapped onto the 45-degree diagonal at a clamped distance, which with
			// Min 80 and Max 220 stays between 113.1 and 311.1. The lens side becomes 2*(distance
			// − ScaleControlOutOffset*Sqrt2), so a distance of 200 gives about 2*(200 − 55.13) ≈
			// 289.7.
			Vector2 scaleAxis 	= 	ScaleControl.anchoredPosition;
			float scaleRadius 	= 	scaleAxis.magnitude;

			if(scaleRadius>Max*Sqrt2)	 	scaleRadius 	= Max*Sqrt2;
			if(scaleRadius<Min*Sqrt2)		scaleRadius 	= Min*Sqrt2;

			scaleAxis 	= 	new Vector2(HalfSqrt2,HalfSqrt2)*scaleRadius;
			ScaleControl.anchoredPosition = scaleAxis;

			float scaleOffset 			= 	(scaleRadius-ScaleControlOutOffset*Sqrt2) ;
			DragBody.sizeDelta	=	new Vector2(scaleOffset*2,scaleOffset*2);

			RadiusMagnifier			=	DragBody.sizeDelta.magnitude	*	HalfSqrt2	*	0.5f;
			RadiusTarget			=	Target.sizeDelta.magnitude 		*	HalfSqrt2	*	0.5f;

			UpdateLine();
		}


		void Update ()
		{
		}
	}

}
