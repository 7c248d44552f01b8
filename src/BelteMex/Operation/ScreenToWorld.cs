/*
 * Places WorldObject where a screen-space marker points into the scene. ScreenTarget's local x and
 * y go through the Canvas's InvTransformMouse, and the camera ray from that point meets the plane
 * through WorldObjectPlane that faces its forward.
 */
using UnityEngine;
using BelteMex.UnityUI;
using SLua;

namespace BelteMex.Operation
{
	[CustomLuaClass]
	public class ScreenToWorld : MonoBehaviour 
	{
		public Camera Camera;
		public Transform ScreenTarget;
		public Transform WorldObject;
		public Transform WorldObjectPlane;

		public UIDrag Canvas;

		public bool AutoUpdate;

		public UnityEngine.Events.UnityEvent OnUpdate;

		public void UpdateData()
		{
			Vector2 pos = new Vector2( ScreenTarget.localPosition.x  , ScreenTarget.localPosition.y );

			pos = Canvas.InvTransformMouse( pos );

			var ray = Camera.ScreenPointToRay( pos );
			var plane = new Plane( WorldObjectPlane.forward , WorldObjectPlane.position );
			float distance = 0;
			// On a miss, WorldObject stays where it is, yet OnUpdate still fires.
			if( plane.Raycast( ray , out distance ))
				WorldObject.position = ray.GetPoint( distance );

			OnUpdate.Invoke();
		}

		void Awake()
		{
			if (WorldObject == null)
				WorldObject = transform;
		}

		// Use this for initialization
		void Start () 
		{
			if( Canvas == null )
				throw new System.Exception("Canvas is null");
		}
		
		// Update is called once per frame
		void Update () 
		{
			if( AutoUpdate )
				UpdateData();
		}
	}

}
