using System.Collections;
using UnityEngine;
using UnityEngine.Android;
using BelteMex.Tween;

namespace TarotAR
{
	/// <summary>
	/// Finds out at start whether the camera may be used (the camera permission on Android, asked for
	/// once if missing, and a camera in the device list). DownloadCenter waits for CamCheckWating and
	/// opens the warning dialog through WindowsAction when CamerStatus is false.
	/// </summary>
	public class CameraDetection : MonoBehaviour
	{
		public static bool CamerStatus;

		public DownloadCenter Center;
		public CanvasGroup MainCanvas;
		public Transform RetryWindows;
		public GameObject[] ButtonGroup;

		bool checkDone;
		TweenParameter tween;

		private void Start()
		{
			RetryWindows.localScale = Vector3.zero;
			StartCoroutine(CheckCamera());
		}

		IEnumerator CheckCamera()
		{
			if (Application.platform == RuntimePlatform.Android && !Permission.HasUserAuthorizedPermission(Permission.Camera))
			{
				Permission.RequestUserPermission(Permission.Camera);
				yield return null;
			}
			bool allowed = Application.platform != RuntimePlatform.Android || Permission.HasUserAuthorizedPermission(Permission.Camera);
			CamerStatus = allowed && WebCamTexture.devices.Length > 0;
			checkDone = true;
		}

		public bool CamCheckWating()
		{
			return checkDone;
		}

		/// <summary>
		/// Halts the download and blocks the main UI, then pops the warning dialog up with only the
		/// first button group visible.
		/// </summary>
		public void WindowsAction()
		{
			tween = CheckWifi.PopUp(this, MainCanvas, Center, RetryWindows, ButtonGroup);
		}
	}
}
