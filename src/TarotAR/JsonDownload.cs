/*
 * Checks and downloads the audio files and the platform-specific model asset bundles listed in two
 * remote JSON manifests, caching them under a per-platform download folder. DownloadFile runs the
 * whole sequence from Start: CheckJsonIE handles the audio manifest, then the model manifest, and
 * each pass appends the files that need fetching to the shared PathList/localList queues and
 * raises waitCheck when done. Once both passes finish, the queued files download one by one. Each
 * fetched manifest first goes to a temp copy. It is promoted over the local manifest only after
 * every queued file is written, so the stored Version advances only once its files are in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BelteMex.Extension;
using BelteMex.Network;

namespace TarotAR
{
    public class JsonDownload : MonoBehaviour
    {
        public string Messege;
        public string DownloadCacheFolder = "Download";
        public string DownloadWebURL = "http://files.example:431/download/Tarot_AR";
        public MD5_OSenum MD5_OS;
        public string Version;
        public AudiolInfo[] AudioList;
        public ModelInfo[] ModelList;

        public enum MD5_OSenum
        {
            Windows, Android, iOS
        }
        public enum FileType
        {
            Audio, Model
        }
        /// <summary>
        /// Parallel queues filled by CheckJsonIE: entry i of PathList is the remote URL and entry i
        /// of localList holds, in its URL field, the local file path the bytes are written to.
        /// </summary>
        List<WWWDownload> PathList = new List<WWWDownload>();
        List<WWWDownload> localList = new List<WWWDownload>();
        /// <summary>
        /// Set by each CheckJsonIE pass and read by DownloadFile right after that pass, before the
        /// next pass overwrites them.
        /// </summary>
        string TempJsonPath = string.Empty;
        string JsonPath = string.Empty;
        /// <summary>
        /// Raised by CheckJsonIE when a pass ends and read through WaitTiming by WaitUntil;
        /// DownloadFile lowers it between the audio and model passes.
        /// </summary>
        private bool waitCheck;
        /// <summary>
        /// Index of the file being downloaded, used by Show to turn per-file progress into overall
        /// progress.
        /// </summary>
        private int nowIndex;

        /// <summary>
        /// Desktop builds and editors cache next to the data folder, in its parent directory;
        /// mobile builds cache under persistentDataPath. Every result ends in "/" so file names can
        /// be appended directly.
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
                        return Directory.GetParent(Application.dataPath).FullName.Replace('\\', '/') + "/" + DownloadCacheFolder + "/";
                    case RuntimePlatform.WebGLPlayer:
                        return Application.dataPath + "/" + DownloadCacheFolder + "/";
                    case RuntimePlatform.IPhonePlayer:
                    case RuntimePlatform.Android:
                        return Path.Combine(Application.persistentDataPath, DownloadCacheFolder) + "/";
                    default:
                        return Application.dataPath + "/" + DownloadCacheFolder + "/";
                }
            }
        }
        void Start()
        {
            StartDownload();
        }
        public void StartDownload()
        {
            StartCoroutine(DownloadFile());
        }
        public void CheckJson(FileType Type)
        {
            StartCoroutine(CheckJsonIE(Type));
        }
        /// <summary>
        /// Passed as the predicate to WaitUntil in DownloadFile.
        /// </summary>
        public bool WaitTiming()
        {
            return waitCheck;
        }
        /// <summary>
        /// Compares the cached manifest's Version with the freshly fetched one and, when they
        /// differ, MD5-checks each listed local file and queues the missing or mismatched ones.
        /// When the versions match, nothing is queued; this includes the case where both are null
        /// because neither manifest could be read.
        /// </summary>
        IEnumerator CheckJsonIE(FileType Type)
        {
            string JsonName = string.Empty, TempJsonName = string.Empty;
            string WebJsonPath = string.Empty;
            string DownloadPath = string.Empty;
            bool DownloadALLFile = false;

            if (Type == FileType.Audio)
            {
                JsonName = "AudioList.json";
                TempJsonName = "Temp" + JsonName;
                JsonPath = DownloadCachePath + JsonName;
                TempJsonPath = DownloadCachePath + TempJsonName;
                WebJsonPath = AsFolder(DownloadWebURL) + "Audio/" + JsonName;
                DownloadPath = DownloadCachePath + "/Audio";
            }
            else if (Type == FileType.Model)
            {
                // GetPlatformFolderForAssetBundles returns null on unlisted platforms, and C#
                // concatenates null as an empty string, giving "_ModelList.json".
                JsonName = GetPlatformFolderForAssetBundles(Application.platform) + "_ModelList.json";
                TempJsonName = "Temp" + JsonName;
                JsonPath = DownloadCachePath + JsonName;
                TempJsonPath = DownloadCachePath + TempJsonName;
                WebJsonPath = AsFolder(DownloadWebURL) + "AssetBunldes/" + JsonName;
                DownloadPath = DownloadCachePath + "/Model";
            }

            if (!Directory.Exists(DownloadPath))
                Directory.CreateDirectory(DownloadPath);

            // A temp manifest that can already be read is one that was never promoted and deleted,
            // so every listed file is queued again.
            WWWDownload TempData = new WWWDownload { URL = TempJsonPath };
            yield return TempData.StartDownload();

            if (TempData.Result == WWWDownload.DownloadResult.Success)
                DownloadALLFile = true;

            WWWDownload WebData = new WWWDownload { URL = WebJsonPath };
            Debug.Log(WebJsonPath);
            yield return WebData.StartDownload();

            // A failed remote fetch leaves any existing temp copy in place, and the comparison
            // below then runs against that copy.
            if (WebData.Result == WWWDownload.DownloadResult.Success)
                File.WriteAllBytes(TempJsonPath, WebData.WWW.bytes);
            else
                Debug.Log("List 下載失敗");

            WWWDownload localData = new WWWDownload { URL = AsWindowsPath(JsonPath) };
            yield return localData.StartDownload();
            string nowVersion = null;

            // With no readable local manifest, nowVersion stays null and all files are queued.
            if (localData.Result == WWWDownload.DownloadResult.Success)
            {
                string nowdata = localData.WWW.text;
                JSONClass NowFile = JSON.Parse(nowdata).AsObject;
                nowVersion = NowFile["Version"].Value;
                Debug.Log("nowVersion: " + nowVersion);
            }
            else
                DownloadALLFile = true;

            WWWDownload TempJson = new WWWDownload { URL = AsWindowsPath(TempJsonPath) };
            yield return TempJson.StartDownload();
            string webVersion = null;
            List<string> AudioList = new List<string>();
            List<string> ModelList = new List<string>();
            List<string> MD5List = new List<string>();
            List<string> WebFolderPath = new List<string>();
            List<string> WebFolderSubPath = new List<string>();
            List<string> localFolderPath = new List<string>();
            List<string> localFolderSubPath = new List<string>();

            if (TempJson.Result == WWWDownload.DownloadResult.Success)
            {
                string Tempdata = TempJson.WWW.text;
                JSONClass TempFile = JSON.Parse(Tempdata).AsObject;
                webVersion = TempFile["Version"].Value;

                if (Type == FileType.Audio)
                {
                    // The audio manifest's "List" is an object of groups, each holding entries
                    // with "AudioName" and "MD5"; the model manifest's "List" is a flat array of
                    // entries with "Name" and "MD5".
                    var TempListFile = TempFile["List"].AsObject;

                    foreach (JSONNode JsonURO_Node in TempListFile.Children)
                    {
                        foreach (JSONNode JsonURO_1_Node in JsonURO_Node.Children)
                        {
                            // Entries whose name resolves outside DownloadPath, for example
                            // through "../", are skipped and never added to the lists.
                            if (!IsInsideFolder(DownloadPath, AsFolder(DownloadPath) + JsonURO_1_Node["AudioName"].Value + ".mp3"))
                            {
                                Debug.Log("Skip : " + JsonURO_1_Node["AudioName"].Value);
                                continue;
                            }
                            Debug.Log("Loading : " + JsonURO_1_Node["AudioName"].Value);
                            AudioList.Add(JsonURO_1_Node["AudioName"].Value);
                            MD5List.Add(JsonURO_1_Node["MD5"].Value);
                            // The ".mp3" extension is left off here and appended wherever these
                            // paths are used.
                            WebFolderPath.Add(AsFolder(DownloadWebURL) + AsFolder("Audio") + JsonURO_1_Node["AudioName"].Value);
                            localFolderPath.Add(AsFolder(DownloadPath) + JsonURO_1_Node["AudioName"].Value);
                        }
                    }
                }

                else if (Type == FileType.Model)
                {
                    var TempListFile = TempFile["List"].AsArray;

                    foreach (JSONNode JsonURO_Node in TempListFile.Children)
                    {
                        string WebAssetNamePath = AsFolder(DownloadWebURL) + "AssetBunldes/" + JsonURO_Node["Name"].Value;
                        string localAssetNamePath = AsFolder(DownloadPath) + JsonURO_Node["Name"].Value;
                        // A model's local layout is Model/<Name>/<Name>_<Platform>/<name in lower
                        // case>, with the bundle file named by the lower-cased entry name.
                        string localAssetSubPath = AsFolder(localAssetNamePath) + JsonURO_Node["Name"].Value + "_" + GetPlatformFolderForAssetBundles(Application.platform);

                        if (!IsInsideFolder(DownloadPath, localAssetNamePath) ||
                            !IsInsideFolder(DownloadPath, localAssetSubPath) ||
                            !IsInsideFolder(DownloadPath, localAssetSubPath + "/" + JsonURO_Node["Name"].Value.ToLower()))
                        {
                            Debug.Log("Skip : " + JsonURO_Node["Name"].Value);
                            continue;
                        }

                        Debug.Log("Loading : " + JsonURO_Node["Name"].Value);
                        ModelList.Add(JsonURO_Node["Name"].Value);
                        MD5List.Add(JsonURO_Node["MD5"].Value);

                        WebFolderPath.Add(WebAssetNamePath);
                        localFolderPath.Add(localAssetNamePath);


                        WebFolderSubPath.Add(AsFolder(WebAssetNamePath) + JsonURO_Node["Name"].Value + "_" + GetPlatformFolderForAssetBundles(Application.platform));
                        localFolderSubPath.Add(AsFolder(localAssetNamePath) + JsonURO_Node["Name"].Value + "_" + GetPlatformFolderForAssetBundles(Application.platform));
                    }
                }
            }

            // The model directories are created before the version check so the bundle files can
            // later be written into them with File.WriteAllBytes.
            if (Type == FileType.Model)
            {
                for (int i = 0; i < WebFolderPath.Count; i++)
                {
                    if (!Directory.Exists(localFolderPath[i]))
                    {
                        Directory.CreateDirectory(localFolderPath[i]);
                    }
                    if (!Directory.Exists(localFolderSubPath[i]))
                    {
                        Directory.CreateDirectory(localFolderSubPath[i]);
                    }
                }
            }

            List<int> CheckIndex = new List<int>();

            if (nowVersion != webVersion)
            {
                Debug.Log("Enter MD5 Check");
                if (Type == FileType.Audio)
                {
                    for (int i = 0; i < AudioList.Count; i++)
                    {
                        if (!DownloadALLFile)
                        {
                            WWWDownload localFile = new WWWDownload { URL = AsWindowsPath(localFolderPath[i] + ".mp3") };
                            Debug.Log(localFile.URL);
                            yield return localFile.StartDownload();

                            if (localFile.Result == WWWDownload.DownloadResult.Success)
                            {
                                // CheckMD5 yields Base64 text, so the manifest's MD5 values must
                                // be Base64 of the raw hash for a match. The local file is fetched
                                // first only to confirm that it exists and can be read.
                                if (MD5List[i] != CheckMD5(localFolderPath[i] + ".mp3"))
                                {
                                    // IndexOf returns the first match, so this equals i unless a
                                    // name repeats, in which case the first occurrence's index is
                                    // queued again.
                                    CheckIndex.Add(AudioList.IndexOf(AudioList[i]));
                                    string Hint = "共 " + CheckIndex.Count + " 個檔案需更新";
                                    Debug.Log(Hint);
                                }

                            }
                            else
                            {
                                CheckIndex.Add(AudioList.IndexOf(AudioList[i]));
                            }
                        }
                        else
                        {
                            CheckIndex.Add(AudioList.IndexOf(AudioList[i]));
                        }
                    }
                }
                else if (Type == FileType.Model)
                {
                    for (int i = 0; i < ModelList.Count; i++)
                    {
                        if (!DownloadALLFile)
                        {
                            string localFileURL = localFolderSubPath[i] + "/" + ModelList[i].ToLower();
                            WWWDownload localFile = new WWWDownload { URL = AsWindowsPath(localFileURL) };
                            Debug.Log(localFileURL);
                            yield return localFile.StartDownload();

                            if (localFile.Result == WWWDownload.DownloadResult.Success)
                            {
                                Debug.Log(MD5List[i]);
                                if (MD5List[i] != CheckMD5(localFileURL))
                                    CheckIndex.Add(ModelList.IndexOf(ModelList[i]));
                            }

                            else
                            {
                                CheckIndex.Add(ModelList.IndexOf(ModelList[i]));
                            }
                        }
                        else
                        {
                            CheckIndex.Add(ModelList.IndexOf(ModelList[i]));
                        }
                    }
                }

                if (Type == FileType.Audio)
                {
                    for (int i = 0; i < CheckIndex.Count; i++)
                    {
                        // The queues are appended to, not cleared, so the model pass adds its
                        // entries after the audio ones.
                        PathList.Add(new WWWDownload { URL = WebFolderPath[CheckIndex[i]] + ".mp3" });
                        Debug.Log("PathList：" + WebFolderPath[CheckIndex[i]] + ".mp3");
                        localList.Add(new WWWDownload { URL = localFolderPath[CheckIndex[i]] + ".mp3" });
                    }
                    waitCheck = true;
                }
                else if (Type == FileType.Model)
                {
                    for (int i = 0; i < CheckIndex.Count; i++)
                    {
                        PathList.Add(new WWWDownload { URL = WebFolderSubPath[CheckIndex[i]] + "/" + ModelList[CheckIndex[i]].ToLower() });
                        localList.Add(new WWWDownload { URL = localFolderSubPath[CheckIndex[i]] + "/" + ModelList[CheckIndex[i]].ToLower() });
                    }
                    waitCheck = true;
                }

            }

            else
                waitCheck = true;
        }
        /// <summary>
        /// Drives the whole update. It runs the audio pass and then the model pass, waiting on
        /// waitCheck after each, downloads the queued files, and finally copies each temp manifest
        /// over the local one and deletes the temp copy.
        /// </summary>
        IEnumerator DownloadFile()
        {
            List<string> DelDataPath = new List<string>();
            List<string> SaveJsonPath = new List<string>();

            CheckJson(FileType.Audio);
            yield return new WaitUntil(WaitTiming);
            // TempJsonPath and JsonPath still hold the audio pass's values here; they must be
            // captured before CheckJson(FileType.Model) overwrites them.
            DelDataPath.Add(TempJsonPath);
            SaveJsonPath.Add(JsonPath);

            waitCheck = false;

            CheckJson(FileType.Model);
            yield return new WaitUntil(WaitTiming);
            DelDataPath.Add(TempJsonPath);
            SaveJsonPath.Add(JsonPath);

            for (int i = 0; i < PathList.Count; i++)
            {
                WWWDownload WebDownload = PathList[i];
                nowIndex = i;
                WebDownload.OnPrgress = Show;
                yield return WebDownload.StartDownload();
                // The first failed download ends the coroutine, so neither manifest is promoted
                // and the leftover temp copies force a full re-download on the next run.
                if (WebDownload.Result != WWWDownload.DownloadResult.Success)
                    yield break;
                // localList[i].URL is used as a plain file path; it is never downloaded.
                File.WriteAllBytes(localList[i].URL, WebDownload.WWW.bytes);
                Debug.Log("下載完成： " + localList[i].URL);
            }

            // The manifests are promoted only after every queued file has been written. A temp
            // copy that cannot be read is skipped and leaves its local manifest unchanged.
            for (int i = 0; i < DelDataPath.Count; i++)
            {
                WWWDownload TempListData = new WWWDownload { URL = AsWindowsPath(DelDataPath[i]) };
                yield return TempListData.StartDownload();
                if (TempListData.Result != WWWDownload.DownloadResult.Success)
                    continue;
                File.WriteAllBytes(SaveJsonPath[i], TempListData.WWW.bytes);
                File.Delete(DelDataPath[i]);
            }
        }
        /// <summary>
        /// Adds the finished-file count to the current file's fraction, for example Prgress 0.5 on
        /// nowIndex 1 of 4 files gives (0.5 + 1) / 4 = 0.375, shown as "Download File (2/4) 37.5
        /// %".
        /// </summary>
        public void Show(float Prgress)
        {
            float progress = (Prgress + nowIndex) / PathList.Count;
            string hint = "Download File (" + (nowIndex + 1) + "/" + PathList.Count + ") " + (progress * 100) + " %";
        }
        /// <summary>
        /// Hashes the file's bytes with MD5 and returns the digest as Base64, for comparison with
        /// the manifest's MD5 values.
        /// </summary>
        public string CheckMD5(string Path)
        {
            using (var md5 = MD5.Create())
            {
                using (var stream = File.OpenRead(Path))
                {
                    return Convert.ToBase64String(md5.ComputeHash(stream));
                }
            }
        }
        private static string AsWindowsPath(string path)
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                path = "file://" + path;
            }
            return path;
        }
        /// <summary>
        /// Both paths are normalised with Path.GetFullPath, and the base gets exactly one trailing
        /// separator, so a sibling such as "Audio2" does not match base "Audio". For example,
        /// "Download/Audio/../x" resolves to "Download/x" and returns false.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }
        /// <summary>
        /// Appends "/" unless the path already ends with it; an empty string throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static string AsFolder(string path)
        {
            if (path[path.Length - 1] == '/')
            {
                return path;
            }
            else
            {
                return path + "/";
            }
        }

        [Serializable]
        public class AudiolInfo
        {
            public string Name;
            public string[] AudioName;
        }
        [Serializable]
        public class ModelInfo
        {
            public string FileName;
        }
        /// <summary>
        /// Maps the running platform to the asset bundle folder suffix used in manifest and bundle
        /// paths; any platform not listed returns null.
        /// </summary>
        public static string GetPlatformFolderForAssetBundles(RuntimePlatform platform)
        {
            switch (platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.WindowsEditor:
                    return "Windows";
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor:
                    return "OSX";

                default:
                    return null;
            }
        }
    }
}
