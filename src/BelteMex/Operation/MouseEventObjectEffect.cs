/*
 * Decides what happens to a dragged object on press and on release. On press, an original (IsClone
 * false) copies itself and hands the copy to DragSystem, so the copy is dragged while the original
 * stays in place. On release, OnDragUp picks a style: destroy at once, tween back to the press
 * position, shrink, or run a user-driven tween. The styles that keep the object turn its collider
 * back on, restore any pushed tween type and time, and fire OnNotDestroy. The destroying styles
 * fire OnDestroy and then remove the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelteMex.Tween;
using BelteMex.PropertyDrawerLib;
using UnityEngine.Events;
using SLua;

namespace BelteMex.Operation
{
	[CustomLuaClass]
	[RequireComponent( typeof( MouseEventObject ) )]
	[RequireComponent( typeof( Collider ) )]
	public class MouseEventObjectEffect : MonoBehaviour
	{
		/// <summary>
		/// SetOnMouseUpAnimationStyle casts ints straight to these values. There is no 3, and any
		/// value without a member here makes OnDragUp do nothing.
		/// </summary>
		public enum OnMouseUpAnimationStyle
		{
			Destroy = 0,
			Back = 1,
			BackNotDestroy = 2,
			Scale = 4,
			UserDefine = 5,
			UserDefineNotDestroy = 6,
			None = 999,
		}

		public MouseEventSystem DragSystem;
		public bool IsClone;

		[ShowIfCondition("Editor_CloneParent_Show")]
		public Transform CloneParent;
		public OnCloneEvent OnCloneObject;

		public OnMouseUpAnimationStyle OnMouseUpAnimation = OnMouseUpAnimationStyle.None;
		public TweenFunctionType TweenType = TweenFunctionType.easeInOutQuad;
		public float OnMouseUpAnimationTime = 0.5f;

		// 進階做動畫用
		public OnMouseUpAnimaitonEvent UserDefineAnimaiton;

		public UnityEvent  OnDestroy;
		public UnityEvent  OnNotDestroy;

		/// <summary>
		/// The Back styles return the object to this position. It is set on press by OnDragDown or
		/// by the setters below.
		/// </summary>
		public Vector3 MouseDownObjectPos;

		private MouseEventObject mObj;
		public MouseEventObject mouseEventObject { get { return mObj; } }
		private Collider mCollider;
		public Collider Collider { get { return mCollider; } }

		/// <summary>
		/// These stacks hold the values saved by the Push methods. popState restores one level of
		/// them when a kept object finishes its release tween.
		/// </summary>
		private Stack<TweenFunctionType> TweenTypesStack = new Stack<TweenFunctionType>();
		private Stack<float> AnimationTimeStack = new Stack<float>();

		public void PushTweenType( string tweenType )
		{
			// Enum.Parse throws for a name that is not a TweenFunctionType member.
			PushTweenType( (TweenFunctionType)System.Enum.Parse(typeof(TweenFunctionType), tweenType ) );
		}
		public void PushTweenType( int tweenType )
		{
			PushTweenType( (TweenFunctionType) tweenType );
		}

		/// <summary>
		/// The current type is saved before it is replaced, so popState can bring it back.
		/// </summary>
		public void PushTweenType( TweenFunctionType tweenType )
		{
			TweenTypesStack.Push( TweenType );
			TweenType = tweenType;
		}

		public void PushMouseUpAnimationTime( float animationTime )
		{
			AnimationTimeStack.Push( OnMouseUpAnimationTime );
			OnMouseUpAnimationTime = animationTime;
		}

		private void popState()
		{
			// Each stack is popped on its own, so pushing only a time restores only the time. An
			// empty stack leaves its value as it is.
			if( TweenTypesStack.Count > 0 )
				TweenType = TweenTypesStack.Pop();
			if( AnimationTimeStack.Count > 0 )
				OnMouseUpAnimationTime = AnimationTimeStack.Pop();
		}


		/// <summary>
		/// sender is the array built in Scale_DestroyCo: the transform and its starting scale. The
		/// tween value multiplies that scale, e.g. (2,2,2) at 0.5 gives (1,1,1).
		/// </summary>
		private void Scale_onUpdate( object sender , float value , RunState state  )
		{
			object[] param = sender as object[];
			Vector3 vec = (Vector3)param[1];
			Transform rt = param[0] as Transform;
			if( rt != null )
				rt.localScale = vec * value;
		}

		private IEnumerator Scale_DestroyCo( GameObject toDeleteObject, float time )
		{
			Transform rt = toDeleteObject.transform;
			Vector3 firstScale = new Vector3( 1f , 1f , 1f );
			if( rt != null )
				firstScale = rt.localScale;
			object[] data = { rt , firstScale };

			// The tween is stepped by hand and each step is yielded, so OnDestroy and the destroy
			// wait until the tween has finished.
			IEnumerator it = TweenFunction.Run( data , 1 , 0 , time , TweenFunction.GetEasingFunction( TweenType ) , Scale_onUpdate );
			while( it.MoveNext() )
				yield return it.Current;

			OnDestroy.Invoke();
			DestroyObject( toDeleteObject );
		}

		/// <summary>
		/// No sender data is used here. The value and the run state go straight to the user's
		/// event.
		/// </summary>
		private void User_onUpdate( object sender , float value , RunState state  )
		{
			UserDefineAnimaiton.Invoke( value , state );
		}

		private IEnumerator User_DestroyCo( GameObject toDeleteObject, float time , bool destroy  )
		{
			IEnumerator it = TweenFunction.Run( null , 1 , 0 , time , TweenFunction.GetEasingFunction( TweenType ) , User_onUpdate );
			while( it.MoveNext() )
				yield return it.Current;

			if( destroy )
			{
				OnDestroy.Invoke();
				DestroyObject( toDeleteObject );
			}
			else
			{
				// The object is kept, so it becomes pickable again, its pushed state is restored
				// and listeners are told it was kept.
				var col = toDeleteObject.GetComponent<Collider>();
				if( col != null )
				col.enabled = true;
				popState();
				OnNotDestroy.Invoke();
			}
		}

		/// <summary>
		/// Blends between param[1], the release position, and param[2], the press position: value 1
		/// gives the release point and 0 the press point. From (4,0,0) to (0,0,0), a value of 0.25
		/// gives (1,0,0).
		/// </summary>
		private void Back_onUpdate( object sender , float value , RunState state  )
		{
			object[] param = sender as object[];
			Vector3 pos = (Vector3)param[1];
			Vector3 origin = (Vector3)param[2];
			Transform rt = param[0] as Transform;
			if ( rt != null)
				rt.position = pos * value + origin * ( 1 - value );
		}

		/// <summary>
		/// 往回走~
		/// </summary>
		/// <returns>The co.</returns>
		/// <param name="toDeleteObject">To delete object.</param>
		/// <param name="time">Time.</param>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		private IEnumerator Back_DestroyCo( GameObject toDeleteObject, float time , Vector3 from , Vector3 to )
		{
			object[] data = { toDeleteObject.transform , from , to };

			IEnumerator it = TweenFunction.Run( data , 1 , 0 , time , TweenFunction.GetEasingFunction( TweenType ) , Back_onUpdate );
			while( it.MoveNext() )
				yield return it.Current;

			OnDestroy.Invoke();
			DestroyObject( toDeleteObject );
		}

		private IEnumerator Back_NotDestroyCo( GameObject toDeleteObject, float time , Vector3 from , Vector3 to )
		{
			object[] data = { toDeleteObject.transform , from , to };

			IEnumerator it = TweenFunction.Run( data , 1 , 0 , time , TweenFunction.GetEasingFunction( TweenType ) , Back_onUpdate );
			while( it.MoveNext() )
				yield return it.Current;
			
			var col = toDeleteObject.GetComponent<Collider>();
			if( col != null )
				col.enabled = true;
			popState();
			OnNotDestroy.Invoke();
		}

		public void OnDragDown()
		{
			// Only an original clones itself. A clone that is pressed again just records where it
			// starts.
			if( this.IsClone == false)
			{
				// The copy inherits IsClone false from this object, so it is flagged below.
				// Otherwise pressing the copy would clone it again.
				var objDown = Instantiate( gameObject );
				if (CloneParent == null)
				{
					// Without CloneParent, the copy takes the same parent and the same local pose.
					// With CloneParent, it keeps the world position and rotation under the new
					// parent and copies the local scale.
					objDown.transform.parent = this.transform.parent;
					objDown.transform.localPosition = this.transform.localPosition;
					objDown.transform.localRotation = this.transform.localRotation;
					objDown.transform.localScale = this.transform.localScale;
				}
				else
				{
					objDown.transform.parent = CloneParent;
					objDown.transform.rotation = this.transform.rotation;
					objDown.transform.localScale = this.transform.localScale;
					objDown.transform.position = this.transform.position;
				}

				var cloneEffect = objDown.GetComponent<MouseEventObjectEffect>();
				cloneEffect.IsClone = true;
				// The system's held object switches to the copy, so the drag started on this
				// original moves the copy instead.
				DragSystem.ObjectOnHandle = cloneEffect.mObj;

				cloneEffect.MouseDownObjectPos = DragSystem.ObjectOnHandle.transform.position;

				// 克隆後給予事件達接設定 target 
				cloneEffect.OnCloneObject.Invoke( this.gameObject , objDown );
            }
            else
            {
                MouseDownObjectPos = this.transform.position;
            }
        }

        public void SetMouseDownObjectPos( string pos )
        {
            // Parts may be separated by spaces, commas or both, e.g. "1, 2 3" gives x 1, y 2 and z
            // 3. A part that fails to parse sets that component to 0, and a missing part leaves
            // its component unchanged.
            var posStr = pos.Split(new char[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (posStr.Length > 0)
                float.TryParse(posStr[0], out MouseDownObjectPos.x);
            if (posStr.Length > 1)
                float.TryParse(posStr[1], out MouseDownObjectPos.y);
            if (posStr.Length > 2)
                float.TryParse(posStr[2], out MouseDownObjectPos.z);
        }

        /// <summary>
        /// SLua不吃這個~用另一個~
        /// </summary>
        /// <param name="posObject"></param>
        public void SetMouseDownObjectPos(Transform posObject)
        {
            MouseDownObjectPos = posObject.position;
        }

		public void SetOnMouseUpAnimationStyle( int style )
		{
			OnMouseUpAnimation = (OnMouseUpAnimationStyle)style;
		}

		public void SetOnMouseUpAnimationStyle( string style )
		{
			OnMouseUpAnimation = (OnMouseUpAnimationStyle) System.Enum.Parse( typeof( OnMouseUpAnimationStyle) , style );
		}

		public void OnDragUp()
		{
			switch( this.OnMouseUpAnimation )
			{
				case OnMouseUpAnimationStyle.Destroy:
					OnDestroy.Invoke();
					DestroyObject( gameObject );
					break;
				case OnMouseUpAnimationStyle.Back:
					// The collider is turned off before each tween so the object cannot be picked
					// up while it animates.
					mCollider.enabled = false;
					StartCoroutine( Back_DestroyCo( gameObject , OnMouseUpAnimationTime , transform.position , MouseDownObjectPos ) );
					break;
				case OnMouseUpAnimationStyle.BackNotDestroy:
					mCollider.enabled = false;
					StartCoroutine( Back_NotDestroyCo( gameObject , OnMouseUpAnimationTime , transform.position , MouseDownObjectPos ) );
					break;
				case OnMouseUpAnimationStyle.Scale:
					mCollider.enabled = false;
					StartCoroutine( Scale_DestroyCo( gameObject , OnMouseUpAnimationTime ) );
					break;
				case OnMouseUpAnimationStyle.UserDefine:
					mCollider.enabled = false;
					StartCoroutine( User_DestroyCo( gameObject , OnMouseUpAnimationTime , true ) );
					break;
				case OnMouseUpAnimationStyle.UserDefineNotDestroy:
					mCollider.enabled = false;
					StartCoroutine( User_DestroyCo( gameObject , OnMouseUpAnimationTime , false ) );
					break;
				// Nothing moves here. Only OnNotDestroy fires, and pushed state is not popped.
				case OnMouseUpAnimationStyle.None:
					OnNotDestroy.Invoke();
					break;
			}
		}

		void Awake()
		{
			mObj = GetComponent<MouseEventObject>();
			mCollider = GetComponent<Collider>();
		}
	}

}
