/*
 * Handles left-mouse picking and dragging each frame. On press, it raycasts from TargetCamera and
 * takes the MouseEventObject on the hit collider, or the object its GetMouseDownObject returns. It
 * then stores the grab point and offset on that object and fires the press events. On release, it
 * fires the release events and lets go. From the frame after the press, the held object is moved
 * toward the cursor in the way its EventType selects. LockFrame skips whole frames, and Deactive
 * calls nest, so they need as many Active calls to undo.
 */
using UnityEngine;
using SLua;

namespace BelteMex.Operation
{
	[CustomLuaClass]
	public class MouseEventSystem : MonoBehaviour 
	{
		public Camera TargetCamera;
		public bool UseLayerMask;
		[PropertyDrawerLib.ShowIfCondition("editor_UseLayerMask")]
		public LayerMask LayerMask;
		public MouseEventObject ObjectOnHandle;
		public UnityEngine.Events.UnityEvent OnMouseDown;
		public UnityEngine.Events.UnityEvent OnMouseUp;

		private int lockFrame = 0;

		public bool IsLastMouseDown = false;
		public bool IsMouseDown = false;

		public void SetHitObject( MouseEventObject obj )
		{
			SetHitObject( obj , true );
		}

		/// <summary>
		/// Starts a hold on a given object without the scene raycast. Each of the object's
		/// colliders is raycast and the nearest hit wins; with no hit, nothing changes. The layer
		/// mask is not applied, and the system's own OnMouseDown does not fire.
		/// </summary>
		public void SetHitObject( MouseEventObject obj , bool do_down )
		{
			var mouseRay = TargetCamera.ScreenPointToRay( Input.mousePosition ) ;

			var cols = obj.GetComponents<Collider>();
			RaycastHit hit = new RaycastHit();
			bool isHit = false;
			foreach( var collider in cols )
			{
				RaycastHit temp;
				if( collider.Raycast( mouseRay , out temp , float.MaxValue ) )
				{
					if( isHit )
					{
						if( hit.distance > temp.distance )
						{
							hit = temp;
						}
					}
					else
					{
						isHit = true;
						hit = temp;
					}
				}
			}

			if( isHit )
			{
				this.IsMouseDown = true;
				ObjectOnHandle = obj;
				ObjectOnHandle.MouseDownHitPoint = hit.point;
				ObjectOnHandle.HitOffset = ObjectOnHandle.MouseDownHitPoint - obj.ObjectTransform.position;

				if( do_down )
					obj.OnMouseDown.Invoke();
			}
		}

		public void LockOneFrame()
		{
			LockFrame( 1 );
		}

		/// <summary>
		/// The larger of the pending and requested counts is kept, e.g. with 3 frames pending,
		/// LockFrame(1) leaves 3.
		/// </summary>
		public void LockFrame( int count )
		{
			if( lockFrame < count )
				lockFrame = count;
		}

		private int deactiveDepth = 0;

		/// <summary>
		/// The setter clamps negatives to 0 but does not change enabled.
		/// </summary>
		public int DeactiveDepth
		{
			set
			{
				deactiveDepth = value;
				if( deactiveDepth < 0 )
					deactiveDepth = 0;
			}
			get{ return deactiveDepth; }
		}

		/// <summary>
		/// The system is re-enabled only when the depth reaches 0, e.g. two Deactive calls need two
		/// Active calls.
		/// </summary>
		public void Active()
		{
			deactiveDepth--;
			if( deactiveDepth <= 0 )
			{
				deactiveDepth = 0;
				enabled = true;
			}
		}

		public void Deactive()
		{
			IsMouseDown = false;
			ObjectOnHandle = null;
			enabled = false;
			deactiveDepth ++;
		}

		void Start () 
		{
			if (TargetCamera == null)
				TargetCamera = Camera.main;
		}



		void Update()
		{
			// While locked, the whole frame is skipped, including the IsLastMouseDown update at
			// the end.
			if( lockFrame > 0 )
			{
				lockFrame--;
				return;
			}
			if( enabled == false )
			{
				IsMouseDown = false;
				ObjectOnHandle = null;
				return;
			}

			// IsMouseDown is set even when nothing is hit, so the matching release still clears
			// it. A press made during a hold started by SetHitObject is ignored.
			if( Input.GetMouseButtonDown(0) && IsMouseDown == false ) // Left click
            {
				this.IsMouseDown = true;

				RaycastHit hit;
				var mouseRay = TargetCamera.ScreenPointToRay( Input.mousePosition ) ;
				bool isHit = false;
				if (true == UseLayerMask)
					isHit = Physics.Raycast(mouseRay, out hit, System.Single.PositiveInfinity, LayerMask);
				else
					isHit = Physics.Raycast(mouseRay, out hit);
				if( isHit )
				{
					var mouseObj = hit.collider.GetComponent<MouseEventObject>();
                    if (mouseObj != null && mouseObj.enabled)
					{
						mouseObj = mouseObj.GetMouseDownObject();
						if( mouseObj != null )
						{
                            // Without an ObjectTransform, nothing is held, but the press events
                            // still fire.
                            if (null != mouseObj.ObjectTransform)
                            {
                                ObjectOnHandle = mouseObj;
                                ObjectOnHandle.MouseDownHitPoint = hit.point;
                                ObjectOnHandle.HitOffset = ObjectOnHandle.MouseDownHitPoint - mouseObj.ObjectTransform.position;
                            }
							mouseObj.OnMouseDown.Invoke();
							OnMouseDown.Invoke();	
						}
					}
				}
			}

            // Release is handled before the drag step, so the object is not moved on the release
            // frame.
            if (true == this.IsMouseDown && Input.GetMouseButtonUp(0)) // Left over
            {
                if (ObjectOnHandle != null)
                {
                    ObjectOnHandle.OnMouseUp.Invoke();
                    OnMouseUp.Invoke();
                }
				
				ObjectOnHandle = null;
				IsMouseDown = false;
			}

			// IsLastMouseDown comes from the previous frame, so nothing moves on the press frame
			// itself.
			if( IsLastMouseDown && ObjectOnHandle != null && ObjectOnHandle.EventType != MouseEventObject.MouseEventType.None )
			{
				if( ObjectOnHandle.EnableBeforeDrag )
					ObjectOnHandle.BeforeDrag.Invoke();

				var mouseRay = TargetCamera.ScreenPointToRay( Input.mousePosition ) ;

				switch( ObjectOnHandle.EventType )
				{
				// The object moves on a plane through the grab point that faces OperationTarget's
				// forward, or the camera's when there is none. E.g. a grab at (1,0,0) on an object
				// at the origin gives an offset of (1,0,0), and a cursor hit at (3,2,0) then puts
				// the object at (2,2,0).
				case MouseEventObject.MouseEventType.Drag:	// 平面拖發
					var plane = new Plane( ObjectOnHandle.OperationTarget == null ? TargetCamera.transform.forward : ObjectOnHandle.OperationTarget.forward , 
						ObjectOnHandle.MouseDownHitPoint );
					float distance = 0;
					if( plane.Raycast( mouseRay , out distance ) )
					{
						ObjectOnHandle.MouseMoveHitPoint = mouseRay.GetPoint( distance );
						ObjectOnHandle.ObjectTransform.position = ObjectOnHandle.MouseMoveHitPoint - ObjectOnHandle.HitOffset ;
					}
					break;
				// Keeps the grab point on a sphere about the pivot, with radius Radius or the
				// press distance. Outside the radius, the point is pulled to the circle's edge.
				// Inside, it is pushed off the view plane along the ray direction by sqrt(r*r -
				// d*d), e.g. r 5 and d 3 give 4, on the side RotateShpereSide picks, where -1 is
				// toward the camera.
				case MouseEventObject.MouseEventType.RotateShpere:	// 球體旋轉
					if( ObjectOnHandle.OperationTarget == null )
						break;
					var pivotPoint = ObjectOnHandle.OperationTarget.position + ObjectOnHandle.HitOffset;
					var plane2 = new Plane( mouseRay.direction , pivotPoint );
					var planeNormal = plane2.normal;
					var radius = ObjectOnHandle.UseRadius ? ObjectOnHandle.Radius : Vector3.Distance(ObjectOnHandle.MouseDownHitPoint, pivotPoint);
					if( plane2.Raycast( mouseRay , out distance ) )
					{
						var hitPoint = mouseRay.GetPoint( distance );
						ObjectOnHandle.MouseMoveHitPoint = hitPoint;
						var distToCenter = Vector3.Distance( hitPoint , pivotPoint );
						if( distToCenter > radius )
						{
							var dir = hitPoint - pivotPoint;
							dir.Normalize();
							ObjectOnHandle.ObjectTransform.position =  pivotPoint + ( dir * radius ) - ObjectOnHandle.HitOffset ;
						}
						else
						{
							float dist2 = Mathf.Sqrt( radius * radius - distToCenter * distToCenter );
							ObjectOnHandle.ObjectTransform.position =  hitPoint + ObjectOnHandle.RotateShpereSide * planeNormal * dist2 - ObjectOnHandle.HitOffset ;
						}
					}
					break;
				// Keeps the grab point on a circle about the pivot, in the plane facing
				// OperationTarget's forward, at the chosen radius in the cursor's direction.
				case MouseEventObject.MouseEventType.RotateAxis:	// 圓周以 object 作垂直此面
					if( ObjectOnHandle.OperationTarget == null )
						break;
					var pivotPoint3 = ObjectOnHandle.OperationTarget.position + ObjectOnHandle.HitOffset;
					var plane3 = new Plane( ObjectOnHandle.OperationTarget.transform.forward  , pivotPoint3 );
					var radius3 = ObjectOnHandle.UseRadius ? ObjectOnHandle.Radius : Vector3.Distance(ObjectOnHandle.MouseDownHitPoint, pivotPoint3);
					if ( plane3.Raycast( mouseRay , out distance ) )
					{
						var hitPoint = mouseRay.GetPoint( distance );
						ObjectOnHandle.MouseMoveHitPoint = hitPoint;
						var dir = hitPoint - pivotPoint3;
						dir.Normalize();
						ObjectOnHandle.ObjectTransform.position =  pivotPoint3 + ( dir * radius3 ) - ObjectOnHandle.HitOffset ;
					}
					break;
				case MouseEventObject.MouseEventType.DragOnCollider:	// 平繪製於 collider 上
					// Shifting the ray origin by the offset lands the object's own position on the
					// surface, so no offset is subtracted after the hit.
					var rayModify = new Ray( mouseRay.origin - ObjectOnHandle.HitOffset , mouseRay.direction );
					RaycastHit hit4;
					if ( ObjectOnHandle.DragSurface.Raycast( rayModify , out hit4 , float.MaxValue ) )
					{
						ObjectOnHandle.ObjectTransform.position = hit4.point ;
					}
					break;
				}
				// OnDrag fires on every held frame, even when the cursor ray missed its plane or
				// surface.
				ObjectOnHandle.OnDrag.Invoke();
			}
			IsLastMouseDown = IsMouseDown;
		}
	}
}
