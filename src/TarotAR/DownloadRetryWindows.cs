/*
 * Runs a pop-up window for download problems, linked to a DownloadCenter and the LoadingScene_v2
 * loading screen. WindowsAction blocks input on MainCanvas, stops the download, clears
 * ContinueDownload, shows the button group for nowSituation and grows the window in. Each close
 * action stops the download and shrinks the window. Its tween's second delegate resets the loading
 * texts, re-enables ContinueDownload and input, and either restarts the download or marks it
 * finished.
 */
using UnityEngine;
using BelteMex.Tween;
using UnityEngine.UI;
using TarotAR;

namespace TarotAR
{
    public class DownloadRetryWindows : MonoBehaviour
    {
        public enum Situation
        {
            Local_Verification_Lost,
            Retry
        }

        public int RetryLimit = 2;
        public CanvasGroup MainCanvas;
        public LoadingScene_v2 LSV2;
        public DownloadCenter Center;
        /// <summary>
        /// Chooses which button group WindowsAction shows: Local_Verification_Lost shows
        /// ButtonGroup[0] and Retry shows ButtonGroup[1], so at least two groups are required.
        /// </summary>
        public Situation nowSituation;
        public bool ContinueDownload;

        public Transform RetryWindows;
        public GameObject[] ButtonGroup;

        [System.Serializable]
        public class WindowsMessage
        {
            public Text RetryText;
            [TextArea(1, 10), SerializeField]
            public string[] LanguageMessage;
            public string TempMessage;
        }

        public WindowsMessage[] RetryMessage;
        //Tween
        TweenParameter tween;

        private void Start()
        {
            // Starts collapsed so the window stays hidden until WindowsAction scales it up.
            RetryWindows.localScale = Vector3.zero;
        }

        public void WindowsAction()
        {
            // Input on the main canvas stays blocked until a close action's tween delegate turns
            // it back on.
            MainCanvas.blocksRaycasts = false;
            Center.StopDownload();
            ContinueDownload = false;
            // The start scale is captured so the tween grows from wherever the window currently is
            // rather than from zero.
            Vector3 osize = RetryWindows.localScale;

            for (int i = 0; i < ButtonGroup.Length; i++)
            {
                ButtonGroup[i].SetActive(false);
            }
            switch (nowSituation)
            {
                case Situation.Local_Verification_Lost:
                    ButtonGroup[0].SetActive(true);
                    break;

                case Situation.Retry:
                    ButtonGroup[1].SetActive(true);
                    break;
            }



            tween = TweenParameter.NewTween(this, string.Empty, 0.5f, delegate (System.Object o, float t, RunState s)
            {
                // LerpUnclamped lets the easeOutBack curve overshoot past full size before it
                // settles.
                RetryWindows.localScale = Vector3.LerpUnclamped(osize, Vector3.one, t);
            }, TweenFunctionType.easeOutBack, 0, LoopType.None, 0, 0, 1, null, null, delegate (TweenParameterBase o)
            {
            }, 1, false, false, 0.2f).RunTween();
        }



        /// <summary>
        /// With isRetry true, this resets the retry count, reapplies the web link for the current
        /// LanguageID and restarts the download; with false, it marks the DownloadCenter finished
        /// and fires the loading screen's end event without downloading.
        /// </summary>
        public void WindowsRetryAction(bool isRetry)
        {
            Vector3 osize = RetryWindows.localScale;

            Center.StopDownload();
            tween = TweenParameter.NewTween(this, string.Empty, 0.5f, delegate (System.Object o, float t, RunState s)
            {
                RetryWindows.localScale = Vector3.LerpUnclamped(osize, Vector3.zero, t);
            }, TweenFunctionType.easeInBack, 0, LoopType.None, 0, 0, 1, null, null, delegate (TweenParameterBase o)
            {
                // The button reset and DownloadCenter calls sit in the tween's second delegate
                // instead of running immediately; WindowsAction passes an empty delegate in that
                // place.
                for (int i = 0; i < ButtonGroup.Length; i++)
                {
                    ButtonGroup[i].SetActive(false);
                }
                ContinueDownload = true;
                if (isRetry)
                {
                    LSV2.Percent.text = string.Empty;
                    LSV2.LoadHint.text = string.Empty;
                    Center.RetryCount = 0;
                    // The web link is reset from the global LanguageID so that it follows the
                    // current language before the restart.
                    Center.nowWebLink = GlobalSetting.LanguageID;
                    Center.AutoSetWebLink(Center.nowWebLink);
                    Center.RetryDownload();
                }
                else
                {
                    Center.Completion = true;
                    Center.oVer = true;
                    LSV2.DownloadEndEvent.Invoke();
                    LSV2.Percent.text = string.Empty;
                    LSV2.LoadHint.text = string.Empty;
                    Center.RetryCount = 0;
                    Center.nowWebLink = GlobalSetting.LanguageID;
                    Center.AutoSetWebLink(Center.nowWebLink);
                }
                MainCanvas.blocksRaycasts = true;
            }, 1, false, false, 0.2f).RunTween();
        }


        /// <summary>
        /// Performs the same steps as WindowsRetryAction.
        /// </summary>
        public void WindowsChangeWebLinkAction(bool isRetry)
        {
            Vector3 osize = RetryWindows.localScale;

            Center.StopDownload();
            tween = TweenParameter.NewTween(this, string.Empty, 0.5f, delegate (System.Object o, float t, RunState s)
            {
                RetryWindows.localScale = Vector3.LerpUnclamped(osize, Vector3.zero, t);
            }, TweenFunctionType.easeInBack, 0, LoopType.None, 0, 0, 1, null, null, delegate (TweenParameterBase o)
            {
                for (int i = 0; i < ButtonGroup.Length; i++)
                {
                    ButtonGroup[i].SetActive(false);
                }
                ContinueDownload = true;
                if (isRetry)
                {
                    LSV2.Percent.text = string.Empty;
                    LSV2.LoadHint.text = string.Empty;
                    Center.RetryCount = 0;
                    Center.nowWebLink = GlobalSetting.LanguageID;
                    Center.AutoSetWebLink(Center.nowWebLink);
                    Center.RetryDownload();
                }
                else
                {
                    Center.Completion = true;
                    Center.oVer = true;
                    LSV2.DownloadEndEvent.Invoke();
                    LSV2.Percent.text = string.Empty;
                    LSV2.LoadHint.text = string.Empty;
                    Center.RetryCount = 0;
                    Center.nowWebLink = GlobalSetting.LanguageID;
                    Center.AutoSetWebLink(Center.nowWebLink);
                }
                MainCanvas.blocksRaycasts = true;
            }, 1, false, false, 0.2f).RunTween();
        }

        /// <summary>
        /// Returns ContinueDownload, which is false from WindowsAction until a close action's tween
        /// delegate sets it.
        /// </summary>
        public bool RetryWating()
        {
            return ContinueDownload;
        }
    }
}
