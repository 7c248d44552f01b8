/*
 * Drives the download retry dialog and reports network reachability. WindowsAction stops the
 * DownloadCenter and pops the window in. WindowsRetryAction shrinks it away and then either
 * restarts the download or quits the app. The static ContinueDownload flag, read through
 * RetryWating, records that the player chose to continue.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BelteMex;
using BelteMex.Tween;

namespace TarotAR
{
	public class CheckWifi : MonoBehaviour
	{
		public enum Situation
		{
			Local_Verification_Lost,
			Retry
		}

		public enum NetworkStatus
		{
			InternetError,
			NotWifi,
			Wifi
		}

		public LoadingScene_v2 LSV2;
		public DownloadCenter Center;
		public NetworkStatus NetStatus;
		public DownloadRetryWindows RetryScript;
		public CanvasGroup MainCanvas;
		public Transform RetryWindows;
		public GameObject[] ButtonGroup;

		/// <summary>
		/// Being static, the flag is shared by every instance and outlives scene loads. The code
		/// here only ever sets it to true.
		/// </summary>
		public static bool ContinueDownload = false;

		TweenParameter tween;

		private void Start()
		{
			// Starts at zero scale, so the pop-up grows from nothing.
			RetryWindows.localScale = Vector3.zero;
		}

		public void WindowsAction()
		{			
			tween = PopUp(this, MainCanvas, Center, RetryWindows, ButtonGroup);
		}

		/// <summary>
		/// The pop-up of WindowsAction, which CameraDetection's warning dialog shares.
		/// </summary>
		internal static TweenParameter PopUp(MonoBehaviour host, CanvasGroup MainCanvas, DownloadCenter Center, Transform RetryWindows, GameObject[] ButtonGroup)
		{
			// Input to the main canvas stays blocked until WindowsRetryAction finishes. Only the
			// first button is shown, so ButtonGroup must not be empty.
			MainCanvas.blocksRaycasts = false;
			Center.StopDownload();
			Vector3 oSize = RetryWindows.localScale;
			for (int i = 0; i < ButtonGroup.Length; i++)
			{
				ButtonGroup[i].SetActive(false);
			}
			ButtonGroup[0].SetActive(true);

			return TweenParameter.NewTween(host, string.Empty, 0.5f, (object o, float t, RunState s) =>
			{
				RetryWindows.localScale = Vector3.LerpUnclamped(oSize, Vector3.one, t);
			}, TweenFunctionType.easeOutBack, 0, LoopType.None, 0, 0, 1, null, null, (TweenParameterBase o) =>
			{

			}, 1, false, false, 0.2f).
			RunTween();
		}

		public void WindowsRetryAction(bool OnContinue)
		{
			Vector3 oSize = RetryWindows.localScale;
			Center.StopDownload();

			tween = TweenParameter.NewTween(this, string.Empty, 0.5f, (object o, float t, RunState s) =>
			{
				RetryWindows.localScale = Vector3.LerpUnclamped(oSize, Vector3.zero, t);
			}, TweenFunctionType.easeInBack, 0, LoopType.None, 0, 0, 1, null, null, (TweenParameterBase o) =>
			{
				for (int i = 0; i < ButtonGroup.Length; i++)
				{
					ButtonGroup[i].SetActive(false);
				}				

				// Continuing clears the loading texts, sets the flag and restarts the download.
				// Otherwise the app quits.
				if (OnContinue)
				{
					LSV2.Percent.text = string.Empty;
					LSV2.LoadHint.text = string.Empty;
					ContinueDownload = true;
					Center.RetryDownload();
				}
				else
				{
					Debug.Log("Quit");
					Application.Quit();
				}

				MainCanvas.blocksRaycasts = true;

			}, 1, false, false, 0.2f).
			RunTween();
		}

		public void NetworkChecker()
		{
			// Mobile data maps to NotWifi, and a LAN or Wifi link maps to Wifi.
			switch (Application.internetReachability)
			{
				case NetworkReachability.NotReachable:
					Debug.Log("ネットワークには到達不可");
					NetStatus = NetworkStatus.InternetError;
					break;
				case NetworkReachability.ReachableViaCarrierDataNetwork:
					Debug.Log("キャリアデータネットワーク経由で到達可能");
					NetStatus = NetworkStatus.NotWifi;
					break;
				case NetworkReachability.ReachableViaLocalAreaNetwork:
					Debug.Log("Wifiまたはケーブル経由で到達可能");
					NetStatus = NetworkStatus.Wifi;
					break;
			}
		}
		public bool RetryWating()
		{
			return ContinueDownload;
		}
	}
}
