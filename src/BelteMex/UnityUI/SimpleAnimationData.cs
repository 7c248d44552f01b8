/*
 * Describes one keyframe: a target Image, a bit mask of which properties to touch, their values, a
 * length in frames, a jump rule and an event. Set snaps the masked values onto the target.
 * SetCurve blends toward the next keyframe, either linearly or along a spline that also uses the
 * previous and the one-after-next keyframes. Get copies the target's current values back in. The
 * static ExistInEditor predicates are referenced by name from the field attributes. StartData must
 * run before Invoke can call anything.
 */
using UnityEngine;
using BelteMex.ProgramTool;
using System;
using UnityEngine.UI;
using BelteMex.Tween;

namespace BelteMex.UnityUI
{
	[Serializable]
	[MakeObjectFieldProcess(0, true)]
	public class SimpleAnimationData
	{
		[ObjectField("Target")]
		public Image Target;

		/// <summary>
		/// Bit mask; only the flagged properties are written by Set and SetCurve or read by Get.
		/// </summary>
		[EnumField("ValueToWrite",true)]
		public FieldMask ValueToWrite;

		[ObjectField("Image")]
		public Sprite Image;

		
		/// <summary>
		/// Marks which written fields are interpolated; UseSmoothCurve chooses, field by field,
		/// between the spline and a linear blend.
		/// </summary>
		[EnumField("UseCurve",true)]
		public FieldMask UseCurve;

		[EnumField("UseSmoothCurve",true,"ExistInEditorUseCurve",0)]
		public FieldMask UseSmoothCurve;

		[EnumField("UseLookRotation",true,"ExistInEditorUseRotation",0)]
		public bool UseLookRotation;
		
		[ObjectField("Jump")]
		public JumpCondition Jump;

		[ObjectField("JumpVariable","ExistInEditorCondition",0)]
		public string JumpVariable;

		[ObjectField("JumpJudgeValue","ExistInEditorCondition",0)]
		public float JumpJudgeValue;

		/// <summary>
		/// Relative jump offset for the clip's jump conditions; for the register conditions it is
		/// instead a slot number from 0 to 31.
		/// </summary>
		[ObjectField("JumpTargetOffset","ExistInEditorCondition",0)]
		public int JumpTargetOffset;

		[UserDefinedMethod("OnEditMethodInfo")]
		public DelegateInformation EventInfo;

		public Action<string> Event;

		[ObjectField("EventParam","ExistInEditorEvent",0)]
		public string EventParam;

		/// <summary>
		/// Counter value on which the event fires; a negative value fires it on every frame.
		/// </summary>
		[ObjectField("EventFrame","ExistInEditorEvent",0)]
		public int EventFrame;

		
		[ObjectField("Size")]
		public Vector2 Size = new Vector2(0, 0);

		[ObjectField("Position")]
		public Vector2 Position = new Vector2(0, 0);


		[ObjectField("Rotation")]
		public Vector3 Rotation = new Vector3(0,0,0);

		[ObjectField("Scale")]
		public Vector3 Scale = new Vector3(1,1,1);
		
		[ObjectField("Color")]
		public Color Color = Color.white;

		[ObjectField("CurveFunctionType","ExistInEditorUseCurve",0)]
		public TweenFunctionType CurveFunctionType = TweenFunctionType.linear;

		/// <summary>
		/// Length in frames, multiplied by the clip's FrameScale; 0 or less makes the clip apply
		/// the entry instantly.
		/// </summary>
		[ObjectField("AnimateTime")]
		public int AnimateTime = 1;



		/// <summary>
		/// Each of these four predicates casts the edited object to this type and decides whether a
		/// dependent field is relevant.
		/// </summary>
		static bool ExistInEditorCondition(ObjectFieldAttribute att,object target,object field, System.Type fieldType)
		{
			SimpleAnimationData data = (SimpleAnimationData)target;

			return data.Jump != JumpCondition.None;
		}

		static bool ExistInEditorEvent(ObjectFieldAttribute att,object target,object field, System.Type fieldType)
		{
			SimpleAnimationData data = (SimpleAnimationData)target;
			DelegateInformation info = data.EventInfo;
			
			return info!=null&&
				info.Notify != null&&
					info.TargetBehaviour != null &&
					!string.IsNullOrEmpty(info.TargetMethod);
		}
		
		static bool ExistInEditorUseCurve(ObjectFieldAttribute att,object target,object field, System.Type fieldType)
		{
			SimpleAnimationData data = (SimpleAnimationData)target;
			
			return data.UseCurve != FieldMask.Nothing;
		}

		static bool ExistInEditorUseRotation(ObjectFieldAttribute att,object target,object field, System.Type fieldType)
		{
			SimpleAnimationData data = (SimpleAnimationData)target;
			
			return (data.ValueToWrite&FieldMask.Rotation)!= 0;
		}
		#region Function

		public void StartData()
		{
			if(this.EventInfo!=null)
			{
				// Builds the delegate that Invoke calls; until this runs, Event stays unset and
				// Invoke does nothing.
				this.Event = this.EventInfo.DelegateMethod<Action<string>>();
			}
		}

		public void Copy(SimpleAnimationData another)
		{
			Target = another.Target;
			Size = another.Size;
			Position = another.Position;
			Rotation = another.Rotation;
			Scale = another.Scale;
			Image = another.Image;
			Color = another.Color;
			AnimateTime = another.AnimateTime;
		}


		/// <summary>
		/// Copies only the fields that SetCurve reads from prev and nextnext.
		/// </summary>
		public void CopySmoothValue(SimpleAnimationData another)
		{
			Size = another.Size;
			Position = another.Position;
			Color = another.Color;
		}

		public void Set_A_Plus_A_Minus_B(SimpleAnimationData a,SimpleAnimationData b)
		{
			// Linear extrapolation, a + (a - b): a 5 and b 3 give 7.
			Size = a.Size*2 - b.Size;
			Position = a.Position*2 - b.Position;
			Color = a.Color*2 - b.Color;
		}


		public void Invoke()
		{
			if(this.Event!=null)
			{
				this.Event(this.EventParam);
			}
		}

		public void Set(bool doInvoke,int counter)
		{


			// Writes only at counter 0, so calling it on every frame leaves values unchanged after
			// the first frame, while the event can still fire.
			if (Target != null&&counter == 0) {
				if((this.ValueToWrite&FieldMask.ImageSprite)!=0)
				{
					Target.sprite = Image;
				}
				if((this.ValueToWrite&FieldMask.ImageColor)!=0)
				{
					Target.color = Color;
				}
				
				RectTransform r = Target.rectTransform;
				
				if((this.ValueToWrite&FieldMask.Position)!=0)
				{
					r.anchoredPosition = Position;
				}
				if((this.ValueToWrite&FieldMask.Size)!=0)
				{
					r.sizeDelta = Size;
				}
				if((this.ValueToWrite&FieldMask.Rotation)!=0)
				{
					r.localEulerAngles = Rotation;
				}
				if((this.ValueToWrite&FieldMask.Scale)!=0)
				{
					r.localScale = Scale;
				}
				
			}
			if(doInvoke)
			{
				this.Invoke();
			}
		}


		/// <summary>
		/// Blends through quaternions, so the rotation takes the shortest arc.
		/// </summary>
		public static Quaternion RotationSlerp(Vector3 a, Vector3 b, float t)
		{
			Quaternion x = Quaternion.Euler(a);
			Quaternion y = Quaternion.Euler(b);
			
			return Quaternion.Slerp(x,y,t);
		}

		/// <summary>
		/// Catmull-Rom spline through b and c, with a and d as outer handles; u 0 returns b and u 1
		/// returns c. With a=0, b=0, c=10, d=10 and u=0.5: 0.5*(-20*0.125 + 30*0.25 + 10*0.5) = 5.
		/// </summary>
		public static Color Interp(ref Color a , ref Color b, ref Color c, ref Color d , float u )
		{
			return 0.5f * (
				(3f * b - 3f * c + d - a) * (u * u * u) +
					(2f * a - 5f * b + 4f * c - d ) * (u * u) +
					(c - a) *u +
					2f * b );
		}
		
		public static Vector2 Interp(Vector2 a , Vector2 b, Vector2 c, Vector2 d , float u )
		{
			return 0.5f * (
				(3f * b - 3f * c + d - a) * (u * u * u) +
					(2f * a - 5f * b + 4f * c - d ) * (u * u) +
					(c - a) *u +
					2f * b );
		}
		
		
		public static Vector3 Interp(Vector3 a , Vector3 b, Vector3 c, Vector3 d , float u )
		{
			return 0.5f * (
				(3f * b - 3f * c + d - a) * (u * u * u) +
					(2f * a - 5f * b + 4f * c - d ) * (u * u) +
					(c - a) *u +
					2f * b );
		}
		
		/// <summary>
		/// Interpolates in log2 space, so scale grows geometrically; 1 to 4 at u 0.5 gives 2. A
		/// component of 0 or less makes the log infinite or NaN.
		/// </summary>
		public static Vector3 ScaleLerp(Vector3 a, Vector3 b, float u)
		{
			float log2X1,log2Y1,log2Z1;
			
			float log2X2,log2Y2,log2Z2;
			
			log2X1 = Mathf.Log(a.x,2);
			log2Y1 = Mathf.Log(a.y,2);
			log2Z1 = Mathf.Log(a.z,2);
			
			log2X2 = Mathf.Log(b.x,2);
			log2Y2 = Mathf.Log(b.y,2);
			log2Z2 = Mathf.Log(b.z,2);
			
			float x;
			float y;
			float z;
			
			x = Mathf.Pow(2,Mathf.Lerp(log2X1,log2X2,u));
			y = Mathf.Pow(2,Mathf.Lerp(log2Y1,log2Y2,u));
			z = Mathf.Pow(2,Mathf.Lerp(log2Z1,log2Z2,u));
			
			return new Vector3(x,y,z);
		}

		public void SetCurve(bool doInvoke,int counter,SimpleAnimationData prev,SimpleAnimationData next,SimpleAnimationData nextnext,int frameScale)
		{
			if (this.Target != null)
			{
				RectTransform r = Target.rectTransform;

				// Fraction of the entry done: counter 5 of 10 frames gives 0.5, and the easing
				// function then reshapes it.
				float u = ((float)counter)/ (this.AnimateTime*frameScale);

				u = TweenFunction.GetEasingFunction(this.CurveFunctionType)(0,1,u);

				// On the first frame the entry snaps to its own values; rotation is handled after
				// this block.
				if(counter == 0)
				{
					if((this.ValueToWrite&FieldMask.ImageSprite)!=0)
					{
						Target.sprite = Image;
					}
					if((this.ValueToWrite&FieldMask.ImageColor)!=0)
					{
						Target.color = Color;
					}

					if((this.ValueToWrite&FieldMask.Position)!=0)
					{
						r.anchoredPosition = Position;
					}

					if((this.ValueToWrite&FieldMask.Size)!=0)
					{
						r.sizeDelta = Size;
					}

					if((this.ValueToWrite&FieldMask.Scale)!=0)
					{
						r.localScale = Scale;
					}
				}
				else
				{
					// A property changes here only when it is both written and curved; the sprite
					// is never interpolated.
					if((this.ValueToWrite&FieldMask.ImageColor)!=0&&((this.UseCurve&FieldMask.ImageColor)!=0))
					{
						if((this.UseSmoothCurve&FieldMask.ImageColor)==0)
						{
							Target.color = Color.Lerp(Color,next.Color,u);
						}
						else
						{
							// The smooth path reads prev and nextnext, which the clip fills with
							// Data entries or with its begin and end neighbours.
							Target.color = Interp(ref prev.Color,ref Color,ref next.Color,ref nextnext.Color,u);
						}
						
					}
					
					
					if((this.ValueToWrite&FieldMask.Size)!=0&&((this.UseCurve&FieldMask.Size)!=0))
					{
						if((this.UseSmoothCurve&FieldMask.Size)==0)
						{
							r.sizeDelta = Vector2.Lerp(Size,next.Size,u);
						}
						else
						{
							r.sizeDelta = Interp(prev.Size,Size,next.Size,nextnext.Size,u);
						}
					}
					
					
					if((this.ValueToWrite&FieldMask.Position)!=0&&((this.UseCurve&FieldMask.Position)!=0))
					{
						if((this.UseSmoothCurve&FieldMask.Position)==0)
						{
							r.anchoredPosition = Vector2.Lerp(Position,next.Position,u);
						}
						else
						{
							

							r.anchoredPosition =  Interp(prev.Position ,Position ,next.Position ,nextnext.Position,u);
						}
					}
					
					if((this.ValueToWrite&FieldMask.Scale)!=0&&((this.UseCurve&FieldMask.Scale)!=0))
					{
						if((this.UseSmoothCurve&FieldMask.Scale)==0)
						{
							r.localScale = Vector3.Lerp(Scale,next.Scale,u);
						}
						else
						{
							r.localScale = ScaleLerp(Scale,next.Scale,u);
						}
					}
				}
				
				if((this.ValueToWrite&FieldMask.Rotation)!=0)
				{	
					if(this.UseLookRotation)//若啟用朝向視角
					{
						// Faces the direction of travel by sampling the spline one frame ahead,
						// eased as u is. This always uses the smooth path, even when Position is
						// not smooth-curved, and it needs prev, next and nextnext to be non-null.
						Vector2 posNow =  Interp(prev.Position ,Position ,next.Position ,nextnext.Position,u);
						Vector2 posCalc =  Interp(prev.Position ,Position ,next.Position ,nextnext.Position,TweenFunction.GetEasingFunction(this.CurveFunctionType)(0,1,(float)(counter+1)/ (AnimateTime*frameScale)));

						Vector2 direction = posCalc-posNow;

						// Turns the travel direction into a z angle in degrees; a zero direction
						// gives 0.
						r.localEulerAngles = new Vector3(0,0,Mathf.Atan2(direction.y,direction.x)*Mathf.Rad2Deg);
					}
					else if((this.UseCurve&FieldMask.Rotation)!=0)
					{
						if((this.UseSmoothCurve&FieldMask.Rotation)==0)
						{
							// A plain Euler lerp; from 350 to 10 degrees it goes the long way,
							// through 180.
							r.localEulerAngles = Vector3.Lerp(Rotation,next.Rotation,u);
						}
						else
						{
							// Assigning localRotation sets the same rotation that localEulerAngles
							// reports.
							r.localRotation = RotationSlerp(Rotation,next.Rotation,u);
						}
					}
					else
					{
						r.localEulerAngles = Rotation;
					}
				}
			}
			if(doInvoke)
			{
				this.Invoke();
			}
		}

		/// <summary>
		/// The reverse of Set, ignoring counter; the clip uses it in Out mode to capture the
		/// target's current state.
		/// </summary>
		public void Get()
		{
			if (Target != null) {
				if((this.ValueToWrite&FieldMask.ImageSprite)!=0)
				{
					Image = Target.sprite;
				}
				if((this.ValueToWrite&FieldMask.ImageColor)!=0)
				{
					Color = Target.color;
				}

				RectTransform r = Target.rectTransform;

				if((this.ValueToWrite&FieldMask.Position)!=0)
				{
					Position = r.anchoredPosition;
				}
				if((this.ValueToWrite&FieldMask.Size)!=0)
				{
					Size = r.sizeDelta;
				}
				if((this.ValueToWrite&FieldMask.Rotation)!=0)
				{
					Rotation = r.localEulerAngles;
				}
				if((this.ValueToWrite&FieldMask.Scale)!=0)
				{
					Scale = r.localScale;
				}
				
			}
		}
		#endregion
	}
}
