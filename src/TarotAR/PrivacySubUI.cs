using BelteMex.Extension;
using BelteMex.Tween;
using BelteMex.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TarotAR
{
    public class PrivacySubUI : MonoBehaviour
    {
        /// <summary>
        /// Text slots of one detail page, in the same order as the SubPage array: its index button
        /// label, page title and body paragraphs.
        /// </summary>
        [Serializable]
        public class IndexInfo
        {
            public Text ButtonTitle;
            public Text PageTitle;
            public Text[] Content;
        }
        #region 初始化
        public LanguageTool Tool;
        /// <summary>
        /// CG[0] is the index page and CG[1] the detail page; only these two indices are used.
        /// </summary>
        public CanvasGroup[] CG;
        /// <summary>
        /// Keys looked up in each JSON entry to pick a language, in the same order as
        /// Tool.FontList.
        /// </summary>
        public string[] LanguageList;
        public Text[] MainUIs;
        public IndexInfo[] Indexs;
        /// <summary>
        /// Detail page last opened by SetSubUI, whose body texts BackMainIndex clears.
        /// </summary>
        public int SetID;
        public Scrollbar SubUIBar;


        /// <summary>
        /// Once both are set, the file is not read again.
        /// </summary>
        private JSONClass ListFile;
        private JSONClass ClassList;



        /// <summary>
        /// Running load coroutine, kept so a newer request can stop it.
        /// </summary>
        private IEnumerator SetIE;

        #endregion

        #region 暫存資料夾設定
        public string CacheFolder = "Download";
        public string CacheFileName = "PrivacyLanguage";
        /// <summary>
        /// 本機暫存檔案的路逕
        /// </summary>
        private String DownloadCachePath
        {
            get
            {
                // Editors and desktop players use a folder beside the data folder, with
                // backslashes turned into forward slashes; iOS and Android use persistentDataPath,
                // so with CacheFolder "Download" it yields persistentDataPath + "/Download/".
                // Every branch ends in a slash.
                switch (Application.platform)
                {
                    case RuntimePlatform.WindowsEditor:
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.LinuxPlayer:
                        return Directory.GetParent(Application.dataPath).FullName.Replace('\\', '/') + "/" + CacheFolder + "/";
                    case RuntimePlatform.WebGLPlayer:
                        return Application.dataPath + "/" + CacheFolder + "/";
                    case RuntimePlatform.IPhonePlayer:
                    case RuntimePlatform.Android:
                        return Path.Combine(Application.persistentDataPath, CacheFolder) + "/";
                    default:
                        return Application.dataPath + "/" + CacheFolder + "/";
                }
            }
        }





        #endregion
        private TweenParameter tween;
        void Start()
        {
        }
        #region 內容更新
        public void AutoSetLanguage()
        {
            SetPrivacyUI(GlobalSetting.LanguageID);
        }
        public void SetPrivacyUI(int index)
        {
            // A newer request cancels one still loading, so only the last language asked for is
            // applied.
            if (SetIE != null)
            {
                StopCoroutine(SetIE);
                SetIE = null;
            }
            if (SetIE == null)
            {
                SetIE = SetPrivacyUIIE(index);
                StartCoroutine(SetIE);
            }

        }
        IEnumerator SetPrivacyUIIE(int index)
        {
            // Expects CacheFileName.json in a Language subfolder of the cache folder.
            string LocalCachePath_Json = DownloadCachePath + @"/Language/" + CacheFileName + ".json";
            UnityEngine.Debug.Log(LocalCachePath_Json);
            string JsonPath = "file://" + LocalCachePath_Json;

            // Only the first successful call reads the file; later calls reuse the cached objects
            // even if the file changes.
            if (ListFile == null && ClassList == null)
            {
                WWWDownload www = new WWWDownload { URL = JsonPath };
                yield return www.StartDownload();
                if (www.Result != WWWDownload.DownloadResult.Success)//如果下載的結果不成功便return
                {
                    // On failure the cache stays null, so the next call tries the file again.
                    UnityEngine.Debug.Log(www.Result);
                    yield break;
                }
                string nowdata = www.WWW.text;
                ListFile = JSON.Parse(nowdata).AsObject;
                // Expected shape: a PrivacyUIList object holding MainPage and SubPage arrays, each
                // element an object keyed by the names in LanguageList.
                ClassList = ListFile["PrivacyUIList"].AsObject;

            }

            if (ClassList != null && ClassList != string.Empty)
            {

                // Each MainPage entry supplies Size and Content for the MainUIs text at the same
                // position, so MainUIs needs at least as many slots as entries.
                JSONArray JsonArray = ClassList["MainPage"].AsArray;

                int i = 0;
                foreach (JSONNode obj in JsonArray.Children)
                {
                    JSONClass languageText = obj[LanguageList[index]].AsObject;
                    MainUIs[i].font = Tool.FontList[index];
                    MainUIs[i].fontSize = languageText["Size"].AsInt;
                    MainUIs[i].text = languageText["Content"].Value;
                    i++;
                }
                int j = 0;
                // SubPage entries give each index button its Title and ButtonFontSize; the detail
                // text is filled later by SetSubUI.
                JsonArray = ClassList["SubPage"].AsArray;

                foreach (JSONNode obj in JsonArray.Children)
                {
                    JSONClass languageText = obj[LanguageList[index]].AsObject;
                    Indexs[j].ButtonTitle.font = Tool.FontList[index];
                    Indexs[j].ButtonTitle.fontSize = languageText["ButtonFontSize"].AsInt;
                    Indexs[j].ButtonTitle.text = languageText["Title"].Value;
                    j++;
                }

            }

        }
        #endregion

        public void SetSubUI(int ID)
        {
            float oAlpha = CG[0].alpha;
            SubUIBar.value = 1.0f;
            SetID = ID;
            if (ListFile != null && ClassList != null)
            {
                // The index page stops taking input at once; the detail page takes it only after
                // fading in.
                CG[0].blocksRaycasts = false;
                JSONArray JsonArray = ClassList["SubPage"].AsArray;
                JSONNode temp = JsonArray[ID];
                // Both the JSON key and the fonts here come from Tool.LanIndex, not from the index
                // passed to SetPrivacyUI.
                JSONClass ResultJC = temp[LanguageList[Tool.LanIndex]].AsObject;
                Indexs[ID].PageTitle.font = Tool.FontList[Tool.LanIndex];
                Indexs[ID].PageTitle.text = ResultJC["Title"].Value;
                JSONArray ResultJA = ResultJC["Content"].AsArray;
                int i = 0;
                // Each string in the entry's Content array fills the next Content text, all at
                // ContentSize, so the page needs at least as many Content slots as strings.
                foreach (JSONNode obj in ResultJA.Children)
                {
                    Indexs[ID].Content[i].font = Tool.FontList[Tool.LanIndex];
                    Indexs[ID].Content[i].fontSize = ResultJC["ContentSize"].AsInt;
                    Indexs[ID].Content[i].text = obj.Value;
                    i++;
                }

                tween = TweenParameter.NewTween(
                this,

                    "",
                    0.25f,
                    delegate (object o, float f, RunState r)
                    {
                        CG[0].alpha = Mathf.Lerp(oAlpha, 0, f);
                    },
                    TweenFunctionType.easeOutSine,
                    0f,
                    LoopType.None,
                    0u,
                    0f,
                    1f,
                    null,
                    null,
                    delegate (TweenParameterBase o)
                    {
                        // The detail page's alpha is read after the index page has faded out, so
                        // the fade-in starts from its value at that moment.
                        oAlpha = CG[1].alpha;
                    },
                    1f,
                    false,
                    false,
                    0.2f).NextTween("",
                     0.25f,
                    delegate (object o, float f, RunState r)
                    {
                        CG[1].alpha = Mathf.Lerp(oAlpha, 1, f);
                    },
                    TweenFunctionType.easeOutSine,
                    0f,
                    LoopType.None,
                    0u,
                    0f,
                    1f,
                    null,
                    null,
                    delegate (TweenParameterBase o)
                    {
                        CG[1].blocksRaycasts = true;
                    },
                    1f,
                    false,
                    false,
                    0.2f);

                tween.RunTween();
            }
        }

        public void BackMainIndex()
        {
            float oAlpha = CG[1].alpha;
            CG[1].blocksRaycasts = false;
            SubUIBar.value = 0.0f;
            // Clearing leaves the page blank for the next SetSubUI call, which fills only as many
            // slots as the new entry has strings.
            for(int i=0;i< Indexs[SetID].Content.Length;i++)
            {
                Indexs[SetID].Content[i].text = string.Empty;
            }
                // Reverse of SetSubUI: fade the detail page out, then fade the index page in and
                // give it back input.
                tween = TweenParameter.NewTween(
                this,
                    "",
                    0.25f,
                    delegate (object o, float f, RunState r)
                    {
                        CG[1].alpha = Mathf.Lerp(oAlpha, 0, f);
                    },
                    TweenFunctionType.easeOutSine,
                    0f,
                    LoopType.None,
                    0u,
                    0f,
                    1f,
                    null,
                    null,
                    delegate (TweenParameterBase o)
                    {
                        oAlpha = CG[0].alpha;
                    },
                    1f,
                    false,
                    false,
                    0.2f).NextTween("",
                     0.25f,
                    delegate (object o, float f, RunState r)
                    {
                        CG[0].alpha = Mathf.Lerp(oAlpha, 1, f);
                    },
                    TweenFunctionType.easeOutSine,
                    0f,
                    LoopType.None,
                    0u,
                    0f,
                    1f,
                    null,
                    null,
                    delegate (TweenParameterBase o)
                    {
                        CG[0].blocksRaycasts = true;
                    },
                    1f,
                    false,
                    false,
                    0.2f);

                tween.RunTween();
            
        }
    }
}
