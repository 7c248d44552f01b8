/*
 * Drives the loading screen. On the first launch it mirrors DownloadCenter's hint and progress
 * until the download completes, then fires DownloadEndEvent; on later launches it fires that event
 * at once. LoadGame then unloads the current scene, loads the next one asynchronously with
 * activation held back, animates a percentage up to 100 while fading in the cover, and activates
 * the scene. It finally starts the Vuforia back camera if it is not running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TarotAR {
    public class LoadingScene_v2 : MonoBehaviour {

        public DownloadCenter Center;
        public CoverChange cover;
        public Text Percent;
        public Text LoadHint;
        [Multiline(2)]
        [SerializeField]
        private string[] SceneHint = new string[2];
        public int NextScene;
        private int FileAllCount = 0;
        private AsyncOperation async;
        public UnityEvent DownloadEndEvent;
        public UnityEvent SceneloadEndEvent;

        private void Awake()
        {
            Percent.text = string.Empty;
            LoadHint.text = string.Empty;
        }
        private void Start()
        {
            // GlobalSetting.OneLoad is set at the end of StartLoading, so only the first pass
            // waits on DownloadCenter.
            if (!GlobalSetting.OneLoad)
            {
                Debug.Log("開啟程式");
                StartCoroutine(ShowLoadingHint(NextScene));
            }
            else
            {
                DownloadEndEvent.Invoke();
            }
            cover.CG.blocksRaycasts = false;
        }
        private void Update()
        {
        }
        /// <summary>
        /// Formats a percentage for display and ignores NaN. Below 1, the value is rounded to one
        /// decimal, for example 0.46 becomes "0.5"; from 1 to under 100 it always shows one
        /// decimal, for example 45.67 becomes "45.7" and 5 becomes "5.0"; at 100 or more the
        /// rounded value is shown as is, for example "100".
        /// </summary>
        public void SetEnegry(float value)
        {
            string txValue = string.Empty;
            if (!float.IsNaN(value))
            {
                if (value < 1)
                {
                    txValue = Math.Round(value, 1).ToString();
                }
                else if (value < 100)
                {

                    txValue = Math.Round(value, 1).ToString("##.0");
                }
                else
                {
                    txValue = Math.Round(value, 1).ToString();
                }
                Percent.text = txValue;
            }
        }
        IEnumerator ShowLoadingHint(int Scene_index)
        {
            float AllDataProgress = 0;
            // Polls every frame until the download completes, asks for a retry or reports oVer;
            // DownloadEndEvent fires only on plain completion.
            while (!Center.Completion && !Center.Retry && !Center.oVer)
            {
                LoadHint.text = Center.Hint;
                AllDataProgress = Center.DataPrgress * 100;
                SetEnegry(AllDataProgress);
                yield return new WaitForEndOfFrame();
            }
            if (Center.Completion && !Center.Retry && !Center.oVer)
            {
                LoadHint.text = Center.Hint; 
                AllDataProgress = Center.DataPrgress * 100;
                SetEnegry(AllDataProgress);
                DownloadEndEvent.Invoke();
            }
        }
        IEnumerator TempIE = null;
       
        /// <summary>
        /// Only the first call starts loading, because TempIE is never reset.
        /// </summary>
        public void LoadGame(int scene_inde)
        {
            if (TempIE == null)
            {
                TempIE = StartLoading(scene_inde);
                StartCoroutine(TempIE);
            }
        }
        IEnumerator StartLoading(int scene_inde)
        {
            float TempProgress = 0;
            cover.CG.blocksRaycasts = true;
            LoadHint.text = SceneHint[0];
            UnityEngine.SceneManagement.SceneManager.UnloadScene(SceneManager.GetActiveScene().buildIndex);
            yield return new WaitForSeconds(0.3f);
            async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene_inde);
            // While activation is held back, Unity's async progress stops at 0.9, so the loop
            // waits for 0.9 rather than 1.
            async.allowSceneActivation = false;

            while (async.progress < 0.9f)
            {
                // The displayed value climbs by one per frame to catch up with the real progress,
                // so the number moves smoothly instead of jumping.
                while (TempProgress < async.progress * 100)
                {
                    TempProgress++;
                    SetEnegry(TempProgress);
                    if (TempProgress > 80)
                    {
                        // Above 80 percent, the cover's alpha is mapped from 80..100 to 0..1; for
                        // example, 90 gives 0.5.
                        cover.CoverAlphaSET(NumChange(TempProgress, 80, 100, 0, 1));
                    }
                    yield return new WaitForEndOfFrame();
                }
                yield return new WaitForEndOfFrame();
            }

            while (TempProgress < 100)
            {
                TempProgress++;
                SetEnegry(TempProgress);
                if (TempProgress > 80)
                {
                    cover.CoverAlphaSET(NumChange(TempProgress, 80, 100, 0, 1));
                }
                yield return new WaitForEndOfFrame();
            }

            if (LoadHint != null)
                LoadHint.text = SceneHint[1];
            yield return new WaitForEndOfFrame();
            // Set before activation so later loads of the loading scene skip the download wait in
            // Start.
            GlobalSetting.OneLoad = true;
            async.allowSceneActivation = true;


            if (!Vuforia.CameraDevice.Instance.IsActive())
            {
                Debug.Log("XXXXXXXXXXXXXXXX");
                Vuforia.CameraDevice.Instance.Init(Vuforia.CameraDevice.CameraDirection.CAMERA_BACK);
                Vuforia.CameraDevice.Instance.SelectVideoMode(Vuforia.CameraDevice.CameraDeviceMode.MODE_OPTIMIZE_SPEED);
                Vuforia.CameraDevice.Instance.Start();
            }
        }
        /// <summary>
        /// Linearly remaps AxNum from the range A to the range B; equal A bounds divide by zero.
        /// </summary>
        public float NumChange(float AxNum, float A_MinNum, float A_MaxNum, float B_MinNum, float B_MaxNum)
        {
            return B_MinNum + (AxNum - A_MinNum) * (B_MaxNum - B_MinNum) / (A_MaxNum - A_MinNum);
        }
    }
}
