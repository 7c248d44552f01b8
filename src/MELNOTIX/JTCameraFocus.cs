/*
 * Drives the Vuforia camera device: it starts or stops the device on request, and it keeps
 * refocusing either while a touch is held still or on a repeating coroutine. The stored coroutine
 * handle is the shared state that keeps at most one timer loop running.
 */
using UnityEngine;
using System.Collections;
using Vuforia;

namespace MELNOTIX
{
	public class JTCameraFocus : MonoBehaviour {
		public bool IsTouch;//是否啟用觸碰對焦模式
		public float AutoFocusDelayTime = 2f;//對焦延遲時間
		IEnumerator IEfocus;
		// Use this for initialization
		void Start () {

		}
		
		// Update is called once per frame
		void Update () {
			if(Input.touchCount > 0) 
			{ 
				// Stationary means the first finger is held still, so while IsTouch is set,
				// continuous autofocus is requested again on every frame of that hold.
				if(Input.GetTouch(0).phase == TouchPhase.Stationary) 
				{ 
					if(IsTouch)
					{
						CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO );
					}
				}
			}
		}
		public void SetCameraDevice(bool op)
		{
			if(op)
			{
				CameraDevice.Instance.Init (CameraDevice.CameraDirection.CAMERA_DEFAULT);
				CameraDevice.Instance.Start ();
			}
			else
			{
				CameraDevice.Instance.Stop();
				CameraDevice.Instance.Deinit();
			}

		}
		public void SetAutoFocusMode(bool op)
		{
			if(op)
			{
				// The null check stops a second call from starting a second loop, and clearing the
				// handle on stop lets a later call start a new one.
				if(IEfocus==null)
				{
					this.IEfocus = AutoFocus();
					StartCoroutine(IEfocus);
				}
			}
			else
			{
				if(IEfocus!=null)
				{
					StopCoroutine(IEfocus);
					IEfocus=null;
					CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL );
				}
			}
		}
		IEnumerator AutoFocus()
		{
			while(true)
			{
				CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO );
				yield return new WaitForSeconds(AutoFocusDelayTime);
			}
		}
	}
}
