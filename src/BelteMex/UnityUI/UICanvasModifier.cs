using UnityEngine;
namespace BelteMex.UnityUI
{
    public class UICanvasModifier : MonoBehaviour
    {
		public CustomSetting CustomSetting;
		public Camera UICamera;
		Camera NGUICamera;

        // Use this for initialization
        void Start()
        {
			// CustomSetting must be assigned, and its camera is read once at start, so later
			// changes there are not picked up.
			NGUICamera = CustomSetting.NGUICamera;
        }

        // Update is called once per frame
        void Update()
        {
			// Copies the size each frame so that both cameras keep the same orthographic view
			// size.
			UICamera.orthographicSize = NGUICamera.orthographicSize;
        }
    } 
}
