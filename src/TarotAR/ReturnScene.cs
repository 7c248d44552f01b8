/*
 * Changes scene behind a cover that fades in with loading progress, after unloading the assets
 * held by ServerTool_v2's loaders.
 */
using BelteMex.Tween;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace TarotAR
{
    public class ReturnScene : MonoBehaviour
    {
        public ServerTool_v2 STv2;
        public CoverChange cover;
        private AsyncOperation async;
        private IEnumerator TempIE;
        void Start()
        {
            cover.CG.blocksRaycasts = false;
        }

        // Update is called once per frame
        void Update()
        {

        }
        public void LoadGame(int scene_inde)
        {


            // Only the first call starts loading; TempIE is never cleared, so later calls are
            // ignored.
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
            SceneManager.UnloadScene(SceneManager.GetActiveScene().buildIndex);
            #region 釋放ResourceLoad資源
            for (int i = 0; i < STv2.Loaders.Length; i++)
            {
                if (STv2.Loaders[i].Asset != null)
                {
                    STv2.Loaders[i].Asset.Unload(true);
                    STv2.Loaders[i].Asset = null;
                }
            }
            #endregion
            yield return new WaitForSeconds(0.1f);
            async = SceneManager.LoadSceneAsync(scene_inde);
            // With activation held back, Unity stops reporting progress at 0.9, so the loop waits
            // for 0.9 rather than 1.
            async.allowSceneActivation = false;
            while (async.progress < 0.9f)
            {
                // The cover alpha rises by 0.01 per frame up to the load progress; at progress 0.5
                // it stops at 0.5 until loading moves on.
                while (TempProgress < async.progress * 100)
                {
                    TempProgress++;
                    cover.CoverAlphaSET(TempProgress / 100);
                    yield return new WaitForEndOfFrame();
                }
                yield return null;
            }

            // The cover is brought to full alpha before the new scene is allowed to activate.
            while (TempProgress < 100)
            {
                TempProgress++;
                cover.CoverAlphaSET(TempProgress / 100);
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForEndOfFrame();
            GlobalSetting.OneLoad = true;
            async.allowSceneActivation = true;
        }


        /// <summary>
        /// Linear remap from range A to range B; for example, 5 in 0..10 maps to 50 in 0..100. It
        /// divides by zero if A_MaxNum equals A_MinNum.
        /// </summary>
        public float NumChange(float AxNum, float A_MinNum, float A_MaxNum, float B_MinNum, float B_MaxNum)
        {

            return B_MinNum + ((AxNum - A_MinNum) * (B_MaxNum - B_MinNum) / (A_MaxNum - A_MinNum));
        }
    }
}
