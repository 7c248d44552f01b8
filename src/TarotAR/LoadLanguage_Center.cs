/*
 * Fills the menu texts, fonts and page images from a cached LoadLanguage.json file. The JSON is
 * read once into ClassList, with the "English" object at index 0 and the "Tw_Zh" object at index
 * 1, so the language index picks between them. Later calls reuse the parsed data. SetLoadLanguage
 * keeps at most one loading coroutine running by stopping the previous one before it starts a new
 * one.
 */
using BelteMex.Network;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using BelteMex.Extension;

namespace TarotAR
{
    public class LoadLanguage_Center : MonoBehaviour
    {
        public LanguageTool Tool;

        public Menu[] Menu_List;
        public string CacheFolder = "Download";
        public string CacheFileName = "LoadLanguage";
        JSONClass[] ClassList = new JSONClass[2];
        JSONClass ListFile;
        IEnumerator TempIE;
        void Start()
        {
        }

        void Update()
        {
        }
        public void AutoSetLanguage()
        {
            SetLoadLanguage(GlobalSetting.LanguageID);
        }
        /// <summary>
        /// After StopCoroutine, TempIE is always null, so the second check always starts a new
        /// load.
        /// </summary>
        public void SetLoadLanguage(int index)
        {
            if (TempIE != null)
            {
                StopCoroutine(TempIE);
                TempIE = null;
            }
            if (TempIE == null)
            {
                TempIE = LoadLanguageIE(index);
                StartCoroutine(TempIE);
            }

        }
        /// <summary>
        /// Menus in the JSON map to Menu_List by order, and each menu's "Pages" map to its Page
        /// array by order. The JSON must not hold more menus or pages than those arrays, and index
        /// must be 0 or 1.
        /// </summary>
        IEnumerator LoadLanguageIE(int index)
        {
            string LocalCachePath_Json = DownloadCachePath + "Language/" + CacheFileName + ".json";
            Debug.Log("LocalCachePath_Json :" + LocalCachePath_Json);

            string JsonPath = "file://" + LocalCachePath_Json;

            // The JSON is loaded only while nothing has been parsed yet; a failed load leaves all
            // three null, so the next call tries again.
            if (ListFile == null && ClassList[0] == null && ClassList[1] == null)
            {
                WWWDownload www = new WWWDownload { URL = JsonPath };
                yield return www.StartDownload();
                if (www.Result != WWWDownload.DownloadResult.Success)
                {
                    Debug.Log(www.Result);
                }
                else
                {
                    string nowdata = www.WWW.text;
                    ListFile = JSON.Parse(nowdata).AsObject;
                    ClassList[0] = ListFile["English"].AsObject;
                    ClassList[1] = ListFile["Tw_Zh"].AsObject;
                }

            }
            if (ListFile != null || ClassList[0] != null || ClassList[1] != null)
            {
                int i = 0;
                int j = 0;
                foreach (JSONNode JsonURO_Node in ClassList[index].Children)
                {
                    JSONClass textData = JsonURO_Node["ButtonText"].AsObject;
                    SetFontData(textData, Menu_List[i].ButtonText);
                    textData = JsonURO_Node["Title"].AsObject;
                    SetFontData(textData, Menu_List[i].Title);
                    foreach (JSONNode Page_Node in JsonURO_Node["Pages"].Children)
                    {
                        textData = Page_Node["Title"].AsObject;
                        SetFontData(textData, Menu_List[i].Page[j].Title);
                        textData = Page_Node["Content"].AsObject;
                        SetFontData(textData, Menu_List[i].Page[j].content);
                        // The sprite is chosen by Tool.LanIndex, not by the index argument; a null
                        // slot keeps the current sprite.
                        if (Menu_List[i].Page[j].Image_List[Tool.LanIndex] != null)
                        {
                            Menu_List[i].Page[j].MainImage.sprite = Menu_List[i].Page[j].Image_List[Tool.LanIndex];
                        }
                        j++;
                    }
                    j = 0;
                    i++;
                }
            }
            // Cleared at the end so a later SetLoadLanguage call does not try to stop a coroutine
            // that has already finished.
            TempIE = null;
        }

        /// <summary>
        /// Each text node carries "Font" as an index into Tool.FontList, plus "Size" and "Text";
        /// targets left unassigned are skipped.
        /// </summary>
        public void SetFontData(JSONNode JsonData, Text TargetText)
        {
            if (TargetText != null)
            {
                TargetText.font = Tool.FontList[JsonData["Font"].AsInt];
                TargetText.fontSize = JsonData["Size"].AsInt;
                TargetText.text = JsonData["Text"].Value;
            }
        }

        /// <summary>
        /// Resolves the cache root the same way as JsonDownload, with CacheFolder in place of
        /// DownloadCacheFolder.
        /// </summary>
        private string DownloadCachePath
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsEditor:
                    case RuntimePlatform.LinuxPlayer:
                        return Directory.GetParent(Application.dataPath).FullName.Replace('\\', '/') + "/" + CacheFolder + "/";
                    case RuntimePlatform.WebGLPlayer:
                        return Application.dataPath + "/" + CacheFolder + "/";
                    case RuntimePlatform.IPhonePlayer:
                    case RuntimePlatform.Android:
                         return System.IO.Path.Combine(Application.persistentDataPath, CacheFolder) + "/";
                    default:
                        return Application.dataPath + "/" + CacheFolder + "/";
                }
            }
        }

        [Serializable]
        public class Menu
        {
            public string Name;
            public Text ButtonText;
            public Text Title;
            public PageView[] Page;
        }
        [Serializable]
        public class PageView
        {
            public Text Title;
            public Image MainImage;
            public Text content;
            public Sprite[] Image_List = new Sprite[2];
        }
    }
}
