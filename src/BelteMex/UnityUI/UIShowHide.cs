/*
 * Slides a panel between StartPosition and EndPosition and switches a MultiModeUI between mode 1
 * and mode 2. The switch can come from hovering over ControlUI, clicking it, or button calls. Each
 * Update picks a candidate mode from EventMode, lets a pending button request override it, and
 * rotates the optional indicator. It writes the mode to MultiMode only when the mode differs, this
 * component is not locked, and MultiMode's IsLocked callback does not refuse. A successful write
 * sets isLock until OnComplete clears it. OnShow positions the panel from a 0..1 fraction.
 */
namespace BelteMex.UnityUI
{
    using BelteMex.ProgramTool;
    using System;
    using UnityEngine;
    using BelteMex.PropertyDrawerLib;
    using SLua;
    using BelteMex.Tween;

    public class UIShowHide : MonoBehaviour
    {
        public enum MouseEventMode
        {
            OnMouseHover,
            OnMouseDown,
            NoControlUI,
        }

        [ObjectField("CustomSetting")]
        public CustomSetting CustomSetting;

        [ObjectField("UIRoot")]
        public GameObject UIRoot;
        [ObjectField("ControlUI")]
        public GameObject ControlUI;

        [ObjectField("StartPosition")]
        public Vector2 StartPosition;
        [ObjectField("EndPosition")]
        public Vector2 EndPosition;

        [ObjectField("MultiMode")]
        public MultiModeUI MultiMode;
        [ObjectField("EventMode")]
        public MouseEventMode EventMode;

        [ObjectField("ControlUIEffect")]
        public GameObject ControlUIEffect;
        [ObjectField("RotateControlUIEffect")]
        public bool RotateControlUIEffect;

        public DelegateInformation OnClickInfo;
        public Action OnClick;

        private Canvas UIRootCanvas;

        //  The reason use lastIsLock because RectHover may run before UIShowHide
        //  So it cannot get the true value
        bool isLock;
        /// <summary>
        /// Copy of isLock taken at the start of each Update; ThisFrameIsLock returns it.
        /// </summary>
        bool lastIsLock;

        private RectTransform rectTrans;

        private int lastmode;
        private int requestedMode;
        private bool hasEvent;

        // Use this for initialization
        void Start()
        {
            OnClick = OnClickInfo.DelegateMethod<Action>();

            rectTrans = GetComponent<RectTransform>();
            UIRootCanvas = UIRoot.GetComponent<Canvas>();

            lastmode = MultiMode.DefaultMode;
            requestedMode = MultiMode.DefaultMode;
            // Default mode 1 starts the panel at StartPosition; any other default starts it at
            // EndPosition.
            if (lastmode == 1)
                OnShow(0);
            else
                OnShow(1);
        }

        // Update is called once per frame
        void Update()
        {
            lastIsLock = isLock;

            Vector2 p = Input.mousePosition;
            // In NoControlUI mode the candidate stays at the last mode unless a button request
            // arrives.
            int newMode = lastmode;


            if (EventMode == MouseEventMode.OnMouseHover)
            {
                if (UnityUIUtility.GetPointerOverUIObject(UIRootCanvas, p, ControlUI))
                {
                    newMode = 2;
                }
                else
                {
                    newMode = 1;
                }
            }
            else if(EventMode == MouseEventMode.OnMouseDown)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    if (UnityUIUtility.GetPointerOverUIObject(UIRootCanvas, p, ControlUI))
                    {
                        // A click over ControlUI deactivates camera mouse control and runs OnClick
                        // before the mode toggles.
                        CustomSetting.CameraMouseControl.SetDeactivate();
                        if (OnClick != null)
                            OnClick();

                        // Toggles from the last mode, so any mode other than 1 becomes 1.
                        if (newMode == 1)
                        {
                            newMode = 2;
                        }
                        else
                        {
                            newMode = 1;
                        }
                    }
                        
                }
            }

			// A button request overrides the mouse result of the same frame and is consumed once.
			if (hasEvent)
			{
				hasEvent = false;
				newMode = requestedMode;
			}


            // The indicator turns to 0 degrees for mode 1 and 180 for mode 2, even if the lock
            // check below then refuses the change.
            if (RotateControlUIEffect && ControlUIEffect != null )
            {
                RectTransform rt = ControlUIEffect.GetComponent<RectTransform>();
                if (newMode == 1)
                {
                    rt.localRotation = Quaternion.Euler(0, 0, 0);
                }
                else if (newMode == 2)
                {
                    rt.localRotation = Quaternion.Euler(0, 0, 180);
                }
            }

            // While locked, or while MultiMode refuses, the change is dropped this frame. Hover
            // mode recomputes it every frame, so the change is retried then.
            if (lastmode != newMode && !isLock)
            {
                if (MultiMode.IsLocked == null || !MultiMode.IsLocked())
                {
                    MultiMode.Mode = newMode;
                    isLock = true;
                }
            }

            // Reads the mode back from MultiMode, so changes made elsewhere are picked up and a
            // refused change leaves lastmode as it was.
            lastmode = MultiMode.Mode;
        }

		public void ButtonMode1()
		{
			hasEvent = true;
			requestedMode = 1;
		}

		public void ButtonMode2()
		{
			hasEvent = true;
			requestedMode = 2;
		}

		/// <summary>
		/// Toggles on requestedMode, not on the current mode, so the result depends on the last button
		/// request.
		/// </summary>
		public void ButtonMode_1_or_2()
		{
			hasEvent = true;
			if (requestedMode == 1)
			{
				requestedMode = 2;
			}
			else
			{
				requestedMode = 1;
			}
		}

        /// <summary>
        /// Releases the lock taken when the mode was written; the id is not used.
        /// </summary>
        public void OnComplete(int id)
        {
            isLock = false;
        }

        public bool IsLock()
        {
            return isLock;
        }

        public bool ThisFrameIsLock()
        {
            return lastIsLock;
        }

        public void OnShow(float v)
        {
            // Linear interpolation: Start (0,0), End (100,-50) and v 0.5 give (50,-25).
            rectTrans.anchoredPosition = StartPosition + (EndPosition - StartPosition) * v;
        }
    }
}
