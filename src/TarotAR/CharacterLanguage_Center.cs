/*
 * Fills a SetText's tarot text tables from a language json in the local cache. Start sets the font
 * index and starts a coroutine that reads Language/CharacterLanguage.json. It parses the TPList
 * and TMList arrays into SetInfo.PL_TP and SetInfo.PL_TM, then calls SetInfo.FindText. Starting a
 * new load stops any load still running.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BelteMex.Network;
using BelteMex.Extension;

namespace TarotAR
{
    public class CharacterLanguage_Center : MonoBehaviour
    {
        public SetText SetInfo;
        public string CacheFolder = "Download";
        public string CacheFileName = "CharacterLanguage";
        JSONClass ListFile = null;
        /// <summary>
        /// Holds the parsed TPList and TMList, in that order. Non-null entries mean the file has
        /// already been read.
        /// </summary>
        JSONArray[] ClassList = new JSONArray[2];

        IEnumerator TempIE;

        public string[] LanguageList;
        public Font[] FontList;
        // Use this for initialization
        void Start()
        {
            // The load is asynchronous, so FindText runs at its end, once the data is filled in
            // and FontID is set.
            SetInfo.FontID = GlobalSetting.LanguageID;
            SetTenStartLanguage(GlobalSetting.LanguageID);
        }

        public void SetTenStartLanguage(int index)
        {
            // Stopping first keeps only one load running. After this, TempIE is null, so a new
            // coroutine always starts.
            if (TempIE != null)
            {
                StopCoroutine(TempIE);
                TempIE = null;
            }
            if (TempIE == null)
            {
                TempIE = CharacterLanguage(index);
                StartCoroutine(TempIE);
            }
        }

        IEnumerator CharacterLanguage(int index)
        {
            string LocalCachePath_Json = DownloadCachePath + "/Language/" + CacheFileName + ".json";
            Debug.Log(LocalCachePath_Json);

            string JsonPath = "file://" + LocalCachePath_Json;

            // This block runs only while nothing has been parsed. Once the lists exist, later
            // calls, even with another index, neither refill the text nor call FindText.
            if (ListFile == null && ClassList[0] == null && ClassList[1] == null)
            {
                var www = new WWWDownload()
                {
                    URL = JsonPath
                };
                yield return www.StartDownload();

                // On failure the result is logged and ListFile stays null, so a later call reads
                // the file again.
                if (www.Result != WWWDownload.DownloadResult.Success)
                {
                    Debug.Log(www.Result);
                    yield break;
                }

                string nowdata = www.WWW.text;
                ListFile = JSON.Parse(nowdata).AsObject;
                ClassList[0] = ListFile["TPList"].AsArray;
                ClassList[1] = ListFile["TMList"].AsArray;

                for (int i = 0; i < ClassList.Length; i++)
                {
                    switch (i)
                    {
                        case 0:
                            SetinfoArray(index, SetInfo.PL_TP, ClassList[i]);
                            break;
                        case 1:
                            SetinfoArray(index, SetInfo.PL_TM, ClassList[i]);
                            break;
                    }
                }
                SetInfo.FindText();
            }


        }
        /// <summary>
        /// Copies each json child into SetTarget in order, so SetTarget needs at least as many
        /// entries as the array has children. For example, the third child gets ID 3, its Ad_ID as
        /// aid_type, and five strings: the left and right titles, Represent, GreatPerson, and the
        /// field named by LanguageList[index].
        /// </summary>
        public void SetinfoArray(int index, SetText.PLData[] SetTarget, JSONArray jsonArray)
        {
            int tempIndex = 0;
            foreach (JSONNode Child in jsonArray.Children)
            {
                SetTarget[tempIndex].ID = System.Convert.ToString(tempIndex + 1);
                SetTarget[tempIndex].aid_type = Child["Ad_ID"].AsInt;

                SetTarget[tempIndex].PL_Str = new string[5];
                SetTarget[tempIndex].PL_Str[0] = Child["Left_Title"].Value;
                SetTarget[tempIndex].PL_Str[1] = Child["Right_Title"].Value;
                SetTarget[tempIndex].PL_Str[2] = Child["Represent"].Value;
                SetTarget[tempIndex].PL_Str[3] = Child["GreatPerson"].Value;
                // index must be a valid position in LanguageList.
                SetTarget[tempIndex].PL_Str[4] = Child[LanguageList[index]].Value;
                tempIndex++;
            }
        }
        /// <summary>
        /// Cache root with a trailing slash, chosen per platform as in AssetTool, with CacheFolder
        /// as the folder name.
        /// </summary>
        string DownloadCachePath
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsEditor:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.OSXEditor:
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
    }
}
