/*
 * Keeps ScreenObject over Target's position on screen. It goes either through the UIDrag on the
 * Scaler's object or by scaling viewport coordinates to a reference resolution.
 */
using UnityEngine;
using BelteMex.UnityUI;
using SLua;

namespace BelteMex.Operation
{
	[CustomLuaClass]
	public class WorldToScreen : MonoBehaviour 
	{
		public Camera Camera;
		public Transform Target;
		public Transform ScreenObject;

		public Vector2 PixelCount = new Vector2( 1920 , 1080 ); 
		public Vector2 Offset;

		public UnityEngine.UI.CanvasScaler Scaler;

		public bool AutoUpdate;

		public bool UseUIDragFunction = true;

		public UnityEngine.Events.UnityEvent OnUpdate;

		private UIDrag uid;

		public void UpdateData()
		{
			if( UseUIDragFunction )
			{
				Vector3 pos = Camera.WorldToScreenPoint( Target.position );
				// uid is only looked up in Awake, and only when Scaler is set.
				var mPos = uid.TransformMouse( pos );
				ScreenObject.localPosition = new Vector3( mPos.x + Offset.x , mPos.y + Offset.y , 0 );
			}
			else
			{
				// Viewport coordinates from 0 to 1 are centred and then scaled, e.g. x 0.75 with a
				// width of 1920 gives 480, plus Offset. The Scaler's reference resolution is used
				// over PixelCount when a Scaler is set.
				var pos = Camera.WorldToViewportPoint (Target.position);
				if (Scaler != null)
					ScreenObject.localPosition = new Vector3 ((pos.x - 0.5f) * Scaler.referenceResolution.x + Offset.x, (pos.y - 0.5f) * Scaler.referenceResolution.y + Offset.y, 0);
				else
					ScreenObject.localPosition = new Vector3((pos.x - 0.5f) * PixelCount.x + Offset.x, (pos.y - 0.5f) * PixelCount.y + Offset.y, 0);
			}

			OnUpdate.Invoke();
		}

		void Awake()
		{
			if( ScreenObject == null )
				ScreenObject = transform;
			if( Scaler != null )
				uid = Scaler.GetComponent<UIDrag>();
		}

		// Use this for initialization
		void Start () 
		{
		
		}
		
		// Update is called once per frame
		void Update () 
		{
			if( AutoUpdate )
				UpdateData();
		}
	}
}
