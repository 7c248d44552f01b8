/*
 * Holds the settings and drag state that MouseEventSystem reads for one object: how it moves when
 * dragged, the surfaces it moves on, and the events fired on press, drag and release. The system
 * writes the hit point fields on press and during the drag.
 */
using UnityEngine;
using BelteMex.ProgramTool;
using BelteMex.PropertyDrawerLib;
using UnityEngine.Events;
using SLua;

namespace BelteMex.Operation
{
	[CustomLuaClass]
	public class MouseEventObject : MonoBehaviour 
	{
		[CustomLuaClass]
		public enum MouseEventType
		{
			None = 0,
			Drag = 1,
			RotateAxis = 2,
			RotateShpere = 3,
			DragOnCollider = 4,
		}

		[System.Serializable]
		public class GetCloneEntry : BelteMex.PropertyDrawerLib.MethodEntry.FunctionEntry<MouseEventObject, MouseEventObject>{}

		public MouseEventType EventType;
		public Transform ObjectTransform;
		public Transform OperationTarget;
		[ShowIfCondition("editor_UseRadius")]
		public bool UseRadius;
		[ShowIfCondition("editor_Radius")]
		public float Radius;
		[ShowIfCondition("editor_DragOnCollider")]
		public Collider DragSurface;
		[ShowIfCondition("editor_RotateShpere")]
		public float RotateShpereSide = -1f;
		/// <summary>
		/// This is the grab point minus the object position at press. Subtracting it while dragging
		/// keeps the grabbed point under the cursor.
		/// </summary>
		[HideInInspector]
		public Vector3 HitOffset;
		[HideInInspector]
		public Vector3 MouseDownHitPoint;
		[HideInInspector]
		public Vector3 MouseMoveHitPoint;
		[ComponentSelect]
		public Component Data;

		public UnityEvent OnDrag;
		public UnityEvent OnMouseDown;
		public UnityEvent OnMouseUp;

		public bool EnableBeforeDrag;
		[ShowIfCondition("editor_BeforeDrag")]
		public UnityEvent BeforeDrag;

		public GetCloneEntry OnClone;

		/// <summary>
		/// The system drags whatever this returns. A set OnClone can hand over another object, or
		/// return null to skip the press.
		/// </summary>
		public MouseEventObject GetMouseDownObject()
		{
			if( this.OnClone.IsEntrySet )
			{
				return OnClone.Invoke( this );
			} 
			else
			{
				return this;	
			}
		}

		void Awake()
		{
			// The moved transform defaults to this object's own.
			if( ObjectTransform == null )
				ObjectTransform = GetComponent<Transform>();
		}

		void Start()
		{
		
		}
	}

}
