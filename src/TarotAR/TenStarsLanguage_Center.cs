/*
 * Fills the ten-star info page in a chosen language from a JSON file in the local cache folder.
 * SetTenStartLanguage stops any running fill and starts TenStartLanguage. That coroutine reads and
 * parses the file only on the first successful call and keeps the parsed data in ListFile and
 * ClassList. Each JSON entry i then sets TenStarList[i]'s ad image, two titles and content text.
 * The language index picks the image set, the content key and the font.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using BelteMex.Network;
using System.Collections.Generic;
using BelteMex.Extension;
using System;
using UnityEngine.UI;

namespace TarotAR
{
    public class TenStarsLanguage_Center : MonoBehaviour
    {
        public string[] LanguageList;
        public string CacheFolder = "Download";
        public string CacheFileName = "TenStarsLanguage";
        public Font[] FontList;

        [Serializable]
        public class AdElement
        {
            public Sprite[] Element = new Sprite[10];
        }
        public AdElement[] AdList = new AdElement[2];

        [Serializable]
        public class TenStarElement
        {
            public string Name;
            public Image AdImage;
            public Text Left_Title;
            public Text Right_Title;
            public Text Content;
        }
        public TenStarElement[] TenStarList = new TenStarElement[10];

        /// <summary>
        /// Desktop players and editors use a folder beside the data folder, with backslashes turned
        /// into slashes. iOS and Android use the persistent data path, and others sit under the
        /// data path. Every path ends with a slash.
        /// </summary>
        string DownloadCachePath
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
                        return Path.Combine(Application.persistentDataPath, CacheFolder) + "/";
                    default:
                        return Application.dataPath + "/" + CacheFolder + "/";
                }
            }
        }

        void Start()
        {
            // Applies the language already chosen in GlobalSetting when the page starts.
            SetTenStartLanguage(GlobalSetting.LanguageID);
        }

        void Update()
        {

        }

        JSONClass ListFile;
        JSONArray ClassList;

        private IEnumerator TempIE;

        public void SetTenStartLanguage(int index)
        {
            if (TempIE != null)
            {
                StopCoroutine(TempIE);
                TempIE = null;
            }

            if (TempIE == null)
            {
                TempIE = TenStartLanguage(index);
                StartCoroutine(TempIE);
            }
        }

        private IEnumerator TenStartLanguage(int index)
        {
            string LocalCachePath_Json = DownloadCachePath + @"/Language/" + CacheFileName + ".json";
            string JsonPath = "file://" + LocalCachePath_Json;

            // Once parsed, the data is reused, so switching language only reapplies it. After a
            // failed read both stay null and the next call tries again.
            if (ListFile == null && ClassList == null)
            {
                WWWDownload www = new WWWDownload();
                www.URL = JsonPath;
                yield return www.StartDownload();
                if (www.Result != WWWDownload.DownloadResult.Success)
                {
                    // On failure only the result is logged, and nothing on the page changes.
                    Debug.Log(www.Result);
                }
                else
                {
                    string nowdata = www.WWW.text;
                    ListFile = JSON.Parse(nowdata).AsObject;
                    ClassList = ListFile["TenStarList"].AsArray;
                }
            }

            if (ListFile != null && ClassList != null)
            {
                // Entries map by position, so the file may hold at most as many entries as
                // TenStarList.
                for (int i = 0; i < ClassList.Count; i++)
                {
                    JSONNode node = ClassList[i];

                    // Example: with index 1 and Ad_ID 3, the image is AdList[1].Element[3].
                    TenStarList[i].AdImage.sprite = AdList[index].Element[node["Ad_ID"].AsInt];

                    TenStarList[i].Left_Title.text = node["Left_Title"].Value;
                    TenStarList[i].Right_Title.text = node["Right_Title"].Value;

                    // The content is read from the key named by LanguageList[index], so each entry
                    // needs a field for every listed language.
                    TenStarList[i].Content.text = node[LanguageList[index]].Value;
                    TenStarList[i].Content.font = FontList[index];
                }
            }

        }
    }
}
