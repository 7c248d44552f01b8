/*
 * Loads one card's model and narration from the local download cache. Start gives each JsonClass
 * its folder paths. AssetFile then runs a coroutine that reads an asset bundle from JsonType[0]'s
 * folder, keeps the asset named Model_ID, and reads an mp3 for the current language from
 * JsonType[1]'s folder. Callers poll WaitLoader, which turns true only after the clip has loaded.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BelteMex;
using Vuforia;
using BelteMex.Network;
using BelteMex.Extension;
using BelteMex.Tween;

namespace TarotAR
{
    //資料處理
    public class AssetTool : MonoBehaviour
    {
        /// <summary>
        /// Folder and file-name settings for one kind of cached data. LocalDataFolder and
        /// LocalJsonPath are only filled in by AutoSetPath.
        /// </summary>
        [Serializable]
        public class JsonClass
        {
            public string JsonName;
            public string FileNameExtension;
            public string LocalCacheFolder = "Download";
            public string LocalFolder;

            [HideInInspector]
            public string LocalDataFolder;
            [HideInInspector]
            public string LocalJsonPath;
            /// <summary>
            /// When true, the json file name gets the platform tag from OS_Str as a prefix.
            /// </summary>
            public bool OsType;

            public void AutoSetPath()
            {
                LocalDataFolder = AsFolder(DownloadCachePath) + AsFolder(LocalFolder);

                if (OsType)
                {
                    // iOS is upper-cased. JsonName Cards gives IOS_Cards.json, Android gives
                    // Android_Cards.json, and a platform with no tag gives _Cards.json.
                    if (OS_Str == "iOS")
                        LocalJsonPath = AsFolder(DownloadCachePath) + AsFolder(LocalFolder) + OS_Str.ToUpper() + "_" + JsonName + ".json";
                    else
                        LocalJsonPath = AsFolder(DownloadCachePath) + AsFolder(LocalFolder) + OS_Str + "_" + JsonName + ".json";
                }
                else
                {
                    LocalJsonPath = AsFolder(DownloadCachePath) + AsFolder(LocalFolder) + JsonName + ".json";
                }
            }

            /// <summary>
            /// Cache root with a trailing slash. On desktop players and editors it sits beside the
            /// data folder, with backslashes turned into slashes. On WebGL and unlisted platforms
            /// it is inside dataPath, and on iOS and Android it is under persistentDataPath.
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
                            return Directory.GetParent(Application.dataPath).FullName.Replace('\\', '/') + "/" + LocalCacheFolder + "/";
                        case RuntimePlatform.WebGLPlayer:
                            return Application.dataPath + "/" + LocalCacheFolder + "/";
                        case RuntimePlatform.IPhonePlayer:
                        case RuntimePlatform.Android:
                            return Path.Combine(Application.persistentDataPath, LocalCacheFolder) + "/";
                        default:
                            return Application.dataPath + "/" + LocalCacheFolder + "/";
                    }

                }
            }

            /// <summary>
            /// Only the Windows editor, Android and iOS get a tag. Every other platform, a Windows
            /// player included, gives an empty string.
            /// </summary>
            public string OS_Str
            {
                get
                {
                    switch (Application.platform)
                    {
                        case RuntimePlatform.WindowsEditor:
                            return "Windows";
                        case RuntimePlatform.Android:
                            return "Android";
                        case RuntimePlatform.IPhonePlayer:
                            return "iOS";
                        default:
                            return "";
                    }
                }
            }
        }

        public string Model_ID;
        public Vector3 localPosV3;
        public Vector3 RotaV3;
        public Vector3 ScaleV3;
        /// <summary>
        /// AssetFileIE reads index 0 for the bundle folder and index 1 for the voice folder, so the
        /// array needs at least two entries.
        /// </summary>
        public JsonClass[] JsonType = new JsonClass[2];
        public AssetBundle Asset;
        public UnityEngine.Object ModelAsset;
        public GameObject SceneModel;
        public AudioClip VoiceAsset;
        /// <summary>
        /// Cleared when a load starts and set only once the voice clip loads. A failed bundle load
        /// does not hold it back.
        /// </summary>
        public bool AssetsComplete;

        public bool Status;

        IEnumerator AssetIE;

        // Use this for initialization
        void Start()
        {
            // AssetFileIE builds its URLs from LocalDataFolder, so AssetFile has to be called
            // after this loop has run.
            for (int i = 0; i < JsonType.Length; i++)
            {
                JsonType[i].AutoSetPath();
                Debug.Log("JsonType");
            }

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Restarts loading. Any running load is stopped first so two coroutines never write Asset
        /// and the clip at the same time, and WaitLoader reports false until the new load ends.
        /// </summary>
        public void AssetFile()
        {
            if (AssetIE != null)
            {
                StopCoroutine(AssetIE);
                AssetIE = null;
            }
            AssetsComplete = false;

            if (AssetIE == null)
            {
                AssetIE = AssetFileIE();
                StartCoroutine(AssetIE);
            }

        }

        public bool WaitLoader()
        {
            return AssetsComplete;
        }

        IEnumerator AssetFileIE()
        {
            // The path is the folder, then Model_ID, then Model_ID plus the platform tag, then the
            // lower-cased ID. For example, Card01 on Android gives LocalDataFolder +
            // Card01/Card01_Android/card01.
            string url = JsonType[0].LocalDataFolder + AsFolder(Model_ID) + AsFolder(Model_ID + "_" + JsonType[0].OS_Str) + Model_ID.ToLower();
            WWWDownload fileData = new WWWDownload()
            {
                URL = "file://" + url,
            };
            fileData.TimeOut = 999.0f;
            yield return fileData.StartDownload();
            // If this download fails, the model fields keep their earlier values and the coroutine
            // still goes on to the voice file.
            if (fileData.Result == WWWDownload.DownloadResult.Success)
            {
                // A bundle from an earlier load is unloaded first, keeping the objects already
                // loaded from it, so the same bundle can load again.
                if (Asset != null)
                    Asset.Unload(false);
                Asset = fileData.WWW.assetBundle;
                UnityEngine.Object[] AllAsset = Asset.LoadAllAssets();
                for (int i = 0; i < AllAsset.Length; i++)
                {
                    Debug.Log(AllAsset[i].name);
                    // The Unity object test skips destroyed entries. If several assets are named
                    // Model_ID, the last one in the array is kept.
                    if (AllAsset[i].name == Model_ID && AllAsset[i])
                    {
                        ModelAsset = AllAsset[i];
                    }
                }
            }


            string VoiceName = string.Empty;
            // Language 0 picks the EN file and 1 the TW file. For example, Card01 in language 1
            // reads Card01_VoiceTW.mp3 from JsonType[1]'s folder.
            switch (GlobalSetting.LanguageID)
            {
                case 0:
                    VoiceName = Model_ID + "_VoiceEN.mp3";
                    url = JsonType[1].LocalDataFolder + VoiceName;
                    break;
                case 1:
                    VoiceName = Model_ID + "_VoiceTW.mp3";
                    url = JsonType[1].LocalDataFolder + VoiceName;
                    break;
            }
            fileData = new WWWDownload()
            {
                URL = "file://" + url,
            };

            yield return fileData.StartDownload();
            if (fileData.Result == WWWDownload.DownloadResult.Success)
            {
                // The clip takes its file name, such as Card01_VoiceEN.mp3, and completion is
                // flagged only here.
                VoiceAsset = fileData.WWW.audioClip;
                VoiceAsset.name = VoiceName;
                AssetsComplete = true;
            }

            fileData = null;
        }

        public void ShowTarget(bool OnStatus)
        {
            Status = OnStatus;
        }

        /// <summary>
        /// Adds a slash unless one is already there, so Audio and Audio/ both give Audio/. The path
        /// must not be empty, because reading its last character would throw.
        /// </summary>
        static string AsFolder(string path)
        {
            if (path[path.Length - 1] == '/')
                return path;
            else
                return path + "/";
        }


        static string AsWindowsPath(string path)
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                path = "file://" + path;
            }
            return path;
        }
    }
}
