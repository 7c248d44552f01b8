/*
 * Keeps a local cache of audio files in step with a server's JSON list, and separately loads one
 * cached clip by name. DownloadMusic fetches the list into a temporary file and compares its
 * version with the cached list. If the versions differ, it checks each cached file's MD5 and
 * re-downloads any that are missing or changed, after waitDownload turns true. It then confirms
 * every listed file loads from disk before replacing the cached list and invoking UpdateListFinal.
 * StartlocalDownload loads PackageName + ".mp3" from the same cache into AssetsAudio, and every
 * path comes from the platform-dependent DownloadCachePath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using BelteMex.Network; 
using UnityEngine.Events;  
using System.Security.Cryptography;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Networking;  


namespace TarotAR
{
    public class DownloadAudio : MonoBehaviour { 
        /// <summary>
        /// Folder name appended to the platform-specific base in DownloadCachePath; lists live
        /// directly in it and clips in its Audio subfolder.
        /// </summary>
        public string DownloadCacheFolder = "Download";
        /// <summary>
        /// Base URL: the list is fetched from it with a slash added if needed, and each audio file
        /// as URL + "/" + name.
        /// </summary>
        public string DownloadWebURL = "http://downloads.example:431/download/Tarot_AR_test/Audio"; 
        public string PackageName;
        /// <summary>
        /// Start runs DownloadMusic only when NetDownload is true and localLoad is false; every
        /// other combination does nothing at start.
        /// </summary>
        public bool NetDownload;
        public bool localLoad;
        /// <summary>
        /// Gate for DownloadMusic: nothing in this class sets it, so the coroutine holds after its
        /// checks until another script or the Inspector sets it true.
        /// </summary>
        public bool waitDownload;
        public bool AssetsComplete;
        /// <summary>
        /// Download progress as a percentage; it is set to 100 when nothing needed downloading.
        /// </summary>
        public float DataProgress;
        public string Hint; 
        public UnityEvent UpdateListFinal; 
        public AudioClip AssetsAudio;
        public string Ver;
        public MusicInfo[] MusicList; 

        [Serializable]
        public class MusicInfo 
        {
            public int ID;
            public string FileName;
        }
 
        void Start()
        {
            if (NetDownload == true && localLoad == false)
            {
                StartCoroutine(DownloadMusic());
            }
            else if (NetDownload == false && localLoad == true)
            { }

        }

        void Update()
        {

        }
         
        /// <summary>
        /// Predicate handed to WaitUntil in DownloadMusic.
        /// </summary>
        public bool WaitTiming()
        {
         
            return waitDownload;
        }



        IEnumerator DownloadMusic()
        {
            //讀新資料
            string dataName = "MusicList.json" ;
            string dataPath = DownloadCachePath + dataName;
            string WebDataPath = AsFolder(DownloadWebURL) + dataName;
            string TempDataPath = DownloadCachePath + "/MusicTempList.json";


            //處理下載
            string DownloadCachePath_Audio = DownloadCachePath + "/Audio";
            // Stays "0" when no cached list exists, so any server version other than "0" triggers
            // the MD5 check.
            string nowVer = "0";
            bool isLink = true;
            Debug.Log(dataPath);

            Hint = "Check Audio File...";
            if (!Directory.Exists(DownloadCachePath_Audio))
            {
                Directory.CreateDirectory(DownloadCachePath_Audio);
            }

            WWW WebData = new WWW(WebDataPath);
            yield return WebData;
            // On a failed list fetch the coroutine stops before anything in the cache is written.
            if (Error(WebData))
            {
                Hint = "Internet is diconnected";
                yield break;
            }
            // The new list is staged in a temporary file, so the cached list is replaced only
            // after every file is verified.
            File.WriteAllBytes(TempDataPath, WebData.bytes);

            if (File.Exists(dataPath))
            {
                string nowdata;
                using (StreamReader localsr = new StreamReader(dataPath))
                {
                    nowdata = localsr.ReadToEnd();
                }


                JSONClass nowListFile = JSON.Parse(nowdata).AsObject;
                JSONArray nowList = nowListFile["List"].AsArray;

                // Each entry overwrites nowVer, so the version of the last entry is the one
                // compared.
                foreach (JSONNode item in nowList.Children)
                {
                    JSONClass data = item.AsObject;
                    nowVer = data["Version"].Value;
                }
                Debug.Log("nowVer：" + nowVer);
            }

            string localdata;
            using (StreamReader localsr = new StreamReader(TempDataPath))
            {
                localdata = localsr.ReadToEnd();
            }
            JSONClass localListFile = JSON.Parse(localdata).AsObject;
            JSONArray localList = localListFile["List"].AsArray;

            List<int>  localID = new List<int>();
            List<string> localFname = new List<string>();
            List<string> localMD5 = new List<string>();
            List<string> localVer = new List<string>();
            foreach (JSONNode item in localList.Children)
            {
                JSONClass data = item.AsObject;
                localID.Add(data["ID"].AsInt);
                localFname.Add(data["Name"].Value);
                localMD5.Add(data["MD5"].Value);
                localVer.Add(data["Version"].Value);
            }

            List<int> CheckIndex = new List<int>();
            bool FileOK = true;
            // Compared against the first entry of the new list; an empty list makes localVer[0]
            // throw. Equal versions skip all file checks, leaving CheckIndex empty.
            if (nowVer !=localVer[0])
            {
                Debug.Log("Enter MD5 Check");
                for (int i = 0; i < localID.Count; i++)
                {
                    string localfilePath = AsFolder(DownloadCachePath_Audio) + localFname[i];
                    if (File.Exists(localfilePath))
                    {
                        // CheckMD5 returns Base64 text, so the list's MD5 field must hold the
                        // Base64 form of the hash to match.
                        if (localMD5[i] != CheckMD5(localfilePath))
                        {
                            CheckIndex.Add(i);
                            FileOK = false;
                        }
                    }
                    else
                    {
                        CheckIndex.Add(i);
                        FileOK = false;
                    }
                    if (i > 0)
                    {
                        Debug.Log("共 " + i + " 個檔案需更新");
                        Hint = "Download Audio :" + i;
                    }
                }
            }

            yield return new WaitUntil(WaitTiming);
            // Every request is created before any is awaited, so downloads run together while the
            // next loop waits on them in order.
            List<WWW> PathList = new List<WWW>();
            for (int i = 0; i < CheckIndex.Count; i++)
            {
                PathList.Add(new WWW(DownloadWebURL + "/" + localFname[CheckIndex[i]]));
                Debug.Log(PathList[i].url);
            }
            for (int i = 0; i < CheckIndex.Count; i++)
            {
                // Used only for its url, which serves as the target file path below.
                WWW localAudioData = new WWW(DownloadCachePath + "/Audio/" + localFname[CheckIndex[i]]);
                // Polled once per fixed update so Hint and DataProgress refresh while the file
                // arrives.
                while (!(PathList[i].isDone))
                { 
                    DataProgress = (i + 1 * PathList[i].progress) / CheckIndex.Count * 100;
                    Hint = "Download Audio : (" + (i + 1) + "/" + CheckIndex.Count + ")";
                    yield return new WaitForFixedUpdate(); 
                } 

                DataProgress = (i + 1 * PathList[i].progress) / CheckIndex.Count * 100;
                // The first failed download stops the loop and clears isLink; the cached list is
                // then left unchanged, so the next run checks again.
                if (Error(PathList[i]))
                {
                    Debug.Log(PathList[i] + "ERROR");
                    Hint = "Internet is diconnected";
                    isLink = false;
                    break;
                }
                else
                { 
                    Hint = "Download Audio : (" + (i + 1) + "/" + CheckIndex.Count + ")";
                }

                // Names that resolve outside the Audio folder, such as "../x.mp3", are logged and
                // skipped instead of written.
                if (!IsInsideFolder(DownloadCachePath_Audio, localAudioData.url))
                {
                    Debug.Log(localFname[CheckIndex[i]] + " is not a valid audio file name");
                    continue;
                }

                File.WriteAllBytes(localAudioData.url, PathList[i].bytes);
            }

            for (int i = 0; isLink && i < localFname.Count; i++)
            {
                FileOK = true;
                // Every listed file is loaded back from disk after the downloads succeed, including
                // files that were not downloaded.
                WWW localAudioData = new WWW(string.Format("file://{0}", DownloadCachePath + "/Audio/" + localFname[i])); 
                yield return localAudioData;

                if (Error(localAudioData))
                {
                    Debug.Log("ERROR");
                    Hint = "Audio Data ERROR ";
                    FileOK = false;
                    break;
                }
            }
             
            // The new list becomes the cached one only here. A later run with the same version
            // then skips the MD5 check entirely.
            if (FileOK && isLink)
            {
                if (CheckIndex.Count == 0)
                { DataProgress = 100; }

                Hint = "Audio Download Completion...";

                Debug.Log(Hint);
                // WebData still holds the list bytes that were staged in the temporary file, so
                // the written content is identical.
                File.WriteAllBytes(dataPath, WebData.bytes);
                File.Delete(TempDataPath);

                UpdateListFinal.Invoke();

            }
            yield return 0;
        }


        public void StartlocalDownload()
        {
            StartCoroutine(AssetslocalFile());
        }



        /// <summary>
        /// On success it sets AssetsAudio, names it after PackageName and raises AssetsComplete; on
        /// error AssetsComplete keeps its previous value.
        /// </summary>
        private IEnumerator AssetslocalFile()
        {
            WWW localAudioData = new WWW(string.Format("file://{0}", DownloadCachePath + "/Audio/" + PackageName + ".mp3"));
            Debug.Log("localAudioData : " + localAudioData.url);
            yield return localAudioData;

            if (Error(localAudioData))
            {
                Debug.Log("ERROR");
            }
            else
            {
                // The two false arguments request a non-3D clip that is not streamed.
                AssetsAudio = localAudioData.GetAudioClip(false, false); 
                AssetsAudio.name = PackageName;
                AssetsComplete = true;
            }

            yield return 0;
        }

        private float[] ConvertByteToFloat(byte[] array)
        {
            float[] floatArr = new float[array.Length / 4];
            for (int i = 0; i < floatArr.Length; i++)
            {
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(array, i * 4, 4);
                floatArr[i] = BitConverter.ToSingle(array, i * 4);
            }
            return floatArr;
        }


        /// <summary>
        /// Hashes the whole file through a read stream and returns the 16-byte digest as Base64,
        /// which is 24 characters long.
        /// </summary>
        public string CheckMD5(string Path)
        {
            WWW www = new WWW(Path);

            using (var md5 = MD5.Create())
            {
                using (var stream = System.IO.File.OpenRead(www.url))
                {
                    return System.Convert.ToBase64String(md5.ComputeHash(stream));
                }
            }
        }


        /// <summary>
        /// Desktop builds cache beside the data folder, WebGL and unlisted platforms inside it, and
        /// iOS and Android under persistentDataPath. Every result ends with "/".
        /// </summary>
        string DownloadCachePath
        {
            get
            {
                switch (Application.platform)
                {//本地=dataPath
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsEditor:
                    case RuntimePlatform.LinuxPlayer:
                        // For example, a data folder "C:\Game\App_Data" becomes
                        // "C:/Game/Download/".
                        return System.IO.Directory.GetParent(Application.dataPath).FullName.Replace('\\', '/') + "/"
                             + DownloadCacheFolder + "/";
                    case RuntimePlatform.WebGLPlayer:
                        return Application.dataPath + "/" + DownloadCacheFolder + "/";
                    //背景=persistentDataPath
                    case RuntimePlatform.IPhonePlayer:
                    case RuntimePlatform.Android:
                        return Path.Combine(Application.persistentDataPath, DownloadCacheFolder) + "/";
                    default: return Application.dataPath + "/" + DownloadCacheFolder + "/";
                }
            }
        }


        /// <summary>
        /// Example: with folder "C:/a/Audio", the root is "C:/a/Audio/". "C:/a/Audio/x.mp3" passes,
        /// while "C:/a/Audio/../b.mp3" resolves to "C:/a/b.mp3" and fails. The folder itself fails
        /// the length test.
        /// </summary>
        private static bool IsInsideFolder(string folder, string filePath)
        {
            string root = Path.GetFullPath(AsFolder(folder));
            string full = Path.GetFullPath(filePath);
            return full.StartsWith(root, StringComparison.Ordinal) && full.Length > root.Length;
        }

        /// <summary>
        /// Example: "a" becomes "a/" and "a/" is returned unchanged; an empty string throws because
        /// there is no last character.
        /// </summary>
        private static string AsFolder(string path)
        {
            // return: `path` or `path/`
            if (path[path.Length - 1] == '/')
                return path;
            return path + '/';
        }

        bool Error(WWW www)
        {
            // Any non-empty error text counts as failure, whatever the response body holds.
            return !string.IsNullOrEmpty(www.error);
        }

    }
}
