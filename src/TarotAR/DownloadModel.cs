/*
 * Keeps a per-platform set of asset bundles in a local cache folder and loads one of them.
 * StartDownload picks one of two coroutines. DownloadMod fetches the server's model list, checks
 * each listed bundle against its MD5, waits for the waitDownload gate, then downloads stale or
 * missing bundles one at a time; Hint_IE tracks each download and signals through the Downloading
 * flag. AssetslocalFile reads the saved list and loads the bundle named by PackageName from disk.
 * Both report through Hint, DataProgress, the status flags, ErrorList, SuccessList and the
 * UpdateListFinal event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.Events;
using BelteMex.Network;
using BelteMex.Extension;

namespace TarotAR
{
    public class DownloadModel : MonoBehaviour
    {
        /// <summary>
        /// Subfolder of the cache path under which each listed model gets its own folder.
        /// </summary>
        public string DownloadSubFolder;
        public string DownloadCacheFolder = "Download";
        /// <summary>
        /// Server base folder: the platform list file and each model's folder are resolved under
        /// it, with AsFolder adding a trailing slash when one is missing.
        /// </summary>
        public string DownloadWebURL = "http://downloads.example:431/download/Tarot_AR_test/AssetBunldes";

        public bool AutoDownload;
        /// <summary>
        /// NetDownload and localLoad together select the coroutine in StartDownload; exactly one of
        /// them must be true for anything to run.
        /// </summary>
        public bool NetDownload;
        public bool localLoad;

        public string PackageName;
        [Header("Download Satus")]
        [Tooltip("下載時出現重試")]
        public bool Retry;
        [Tooltip("指定的local資料檔案不存在時")]
        public bool FileLost;
        [Tooltip("指定的local資料下載完成")]
        public bool AssetsComplete;

        /// <summary>
        /// Gate read by WaitTiming: DownloadMod pauses after the MD5 check until this becomes true,
        /// so queued files are fetched only once something sets it.
        /// </summary>
        public bool waitDownload;

        public bool DebugProgress;

        /// <summary>
        /// Overall progress from 0 to 100 across all files in the current batch, written by
        /// Hint_IE.
        /// </summary>
        public float DataProgress;
        public string Hint;
        /// <summary>
        /// Hint_IE adds one entry per finished file; DownloadMod compares its count with the number
        /// of files it tried when deciding whether to set Retry.
        /// </summary>
        public List<SuccessClass> SuccessList;
        public List<ErrorClass> ErrorList;

        [System.Serializable]
        public class ErrorClass
        {
            public int ID;
            public string ErrorHint;
        }

        [System.Serializable]
        public class SuccessClass
        {
            public int ID;
            public string FileName;
        }

        [System.Serializable]
        public class ModelInfo
        {
            public int ID;
            public string ModelName;
        }

        /// <summary>
        /// Invoked at the end of DownloadMod whether or not Retry was set, and after a successful
        /// local load; it is not invoked when either coroutine stops early on an error.
        /// </summary>
        public UnityEvent UpdateListFinal;

        /// <summary>
        /// Set from the asset bundle load request in AssetslocalFile.
        /// </summary>
        public Object Assets;

        public string Ver;

        public MD5_OS_enum MD5_OS;
        public enum MD5_OS_enum
        {
            Windows, Android, iOS
        }

        /// <summary>
        /// False while Hint_IE is tracking a file and true once that file succeeds or fails;
        /// DownloadMod waits on it through DownloadCheck before it starts the next file.
        /// </summary>
        private bool Downloading;

        public ModelInfo[] ModelList;

        private void Awake()
        {

        }

        private void Start()
        {
            // Downloading starts at Start only when AutoDownload is set; otherwise StartDownload
            // must be called.
            if (AutoDownload)
            {
                StartDownload();
            }

        }

        public void StartDownload()
        {
            IEnumerator IE = DownloadMod();
            // Both flags true, or both false, starts nothing.
            if (NetDownload && !localLoad)
            {
                IE = DownloadMod();
                StartCoroutine(IE);
            }
            else if (!NetDownload && localLoad)
            {
                IE = AssetslocalFile();
                StartCoroutine(IE);
            }
        }

        private void Update()
        {

        }

        public bool WaitTiming()
        {
            // Used as the WaitUntil predicate in DownloadMod.
            return waitDownload;
        }

        /// <summary>
        /// Syncs the cache with the server list. It fetches the list to a temp file, reads the
        /// saved list's version, validates and indexes every entry, and creates folders. It then
        /// MD5-checks each file, waits for waitDownload, and downloads stale files one by one. The
        /// list is committed only if no retry is needed.
        /// </summary>
        IEnumerator DownloadMod()
        {
            // GetPlatformFolderForAssetBundles gives names such as "Android", making
            // "Android_ModelList.json"; on a platform where it returns null, string concatenation
            // yields just "_ModelList.json".
            string dataName = GetPlatformFolderForAssetBundles(Application.platform) + "_ModelList.json";
            string dataPath = DownloadCachePath + dataName;
            string WebDataPath = AsFolder(DownloadWebURL) + dataName;
            // The fresh list is kept in a temp file so that the saved list at dataPath still
            // describes the last complete sync until every file succeeds.
            string TempDataPath = DownloadCachePath + "/ModelTempList.json";
            // 下載Model位置
            string DownloadCachePath_Model = DownloadCachePath + "/" + DownloadSubFolder;
            // 現在版本
            string nowVer = "0";
            // One ErrorClass serves whichever early failure occurs; each of those paths stops the
            // coroutine right after adding it.
            ErrorClass EC = new ErrorClass();
            Debug.Log(dataPath);
            Hint = "Check the file...";
            // 檢查下載的檔案夾是否存在
            if (Directory.Exists(DownloadCachePath_Model) == false) Directory.CreateDirectory(DownloadCachePath_Model);
            WWWDownload WebData = new WWWDownload() { URL = WebDataPath };
            Debug.Log(WebDataPath);
            // Only Error and Timeout stop here; in any other case the response bytes are written
            // as the temp list.
            yield return WebData.StartDownload();
            // 檢查是否連線成功 (外部檔案)
            if (WebData.Result == WWWDownload.DownloadResult.Error)
            {
                Hint = "Server animation List  Link Error";
                Debug.Log(Hint);
                EC.ID = 999;
                EC.ErrorHint = Hint;
                ErrorList.Add(EC);
                yield break;
            }
            if (WebData.Result == WWWDownload.DownloadResult.Timeout)
            {
                Hint = "Server animation List  TimeOut";
                Debug.Log(Hint);
                EC.ID = 999;
                EC.ErrorHint = Hint;
                ErrorList.Add(EC);
                yield break;
            }
            File.WriteAllBytes(TempDataPath, WebData.WWW.bytes);

            // 讀取本地版本資訊
            if (File.Exists(dataPath) == true)
            {
                string nowdata;
                using (StreamReader localsr = new StreamReader(dataPath))
                {
                    nowdata = localsr.ReadToEnd();
                }
                JSONClass nowListFile = JSON.Parse(nowdata).AsObject;
                JSONArray nowList = nowListFile["List"].AsArray;
                foreach (JSONNode item in nowList.Children)
                {
                    JSONClass obj = item.AsObject;
                    nowVer = obj["Version"].Value;
                }
                Debug.Log("nowVer：" + nowVer);
            }
            // 取得檔案資訊
            string localdata;
            using (StreamReader localsr = new StreamReader(TempDataPath))
            {
                localdata = localsr.ReadToEnd();
            }
            // The list is read as an object with a "List" array whose entries carry ID, Name, MD5
            // and Version.
            JSONClass localListFile = JSON.Parse(localdata).AsObject;
            JSONArray localList = localListFile["List"].AsArray;
            List<int> localID = new List<int>();
            List<string> localFname = new List<string>();
            List<string> localMD5 = new List<string>();
            List<string> localVer = new List<string>();
            List<string> WebFolderPath = new List<string>();
            List<string> WebFolderSubPath = new List<string>();
            List<string> localFolderPath = new List<string>();
            List<string> localFolderSubPath = new List<string>();
            // The eight lists are parallel: index i in each refers to the i-th list entry, so they
            // must always be appended together.
            foreach (JSONNode item in localList.Children)
            {
                JSONClass obj = item.AsObject;
                // For Name "Card" on Android this gives <model folder>/Card, <model
                // folder>/Card/Card_Android and the file <model folder>/Card/Card_Android/card;
                // the file name is the lowercased Name.
                string entryFolder = AsFolder(DownloadCachePath_Model) + obj["Name"].Value;
                string entrySubFolder = entryFolder + "/" + (string)obj["Name"] + "_" + GetPlatformFolderForAssetBundles(Application.platform);
                string entryFile = AsFolder(entrySubFolder) + obj["Name"].Value.ToLower();
                // Every derived path must resolve under the model folder. A Name with ".."
                // segments that climbs out fails this check, and the sync stops before any model
                // folder is created or any bundle is written.
                if (!IsInsideFolder(DownloadCachePath_Model, entryFolder) || !IsInsideFolder(DownloadCachePath_Model, entrySubFolder) || !IsInsideFolder(DownloadCachePath_Model, entryFile))
                {
                    Hint = "Server animation List  Name Error";
                    Debug.Log(Hint);
                    EC.ID = 999;
                    EC.ErrorHint = Hint;
                    ErrorList.Add(EC);
                    yield break;
                }
                localID.Add(obj["ID"].AsInt);
                localFname.Add(obj["Name"].Value);
                localMD5.Add(obj["MD5"].Value);
                localVer.Add(obj["Version"].Value);
                // Server URLs mirror the local layout of Name/Name_Platform/lowercased name.
                WebFolderPath.Add(AsFolder(DownloadWebURL) + obj["Name"].Value);
                WebFolderSubPath.Add(AsFolder(DownloadWebURL) + obj["Name"].Value + "/" + (string)obj["Name"] + "_" + GetPlatformFolderForAssetBundles(Application.platform));
                localFolderPath.Add(AsFolder(DownloadCachePath_Model) + obj["Name"].Value);
                localFolderSubPath.Add(AsFolder(DownloadCachePath_Model) + obj["Name"].Value + "/" + (string)obj["Name"] + "_" + GetPlatformFolderForAssetBundles(Application.platform));
            }
            // 檢查本地資料夾資訊是否存在
            for (int i = 0; i < WebFolderPath.Count; i++)
            {
                if (Directory.Exists(localFolderPath[i]) == false) Directory.CreateDirectory(localFolderPath[i]);
                if (Directory.Exists(localFolderSubPath[i]) == false) Directory.CreateDirectory(localFolderSubPath[i]);
            }
            List<int> CheckIndex = new List<int>();
            // 檢查list檔案中的本地檔案資訊是否正常
            Debug.Log("Enter MD5 Check");
            // An index is queued when the file is missing or its Base64 MD5 from CheckMD5 differs
            // from the list's MD5 text; the comparison is exact, so the list must hold the same
            // Base64 form.
            for (int i = 0; i < localID.Count; i++)
            {
                string localfilePath = AsFolder(localFolderSubPath[i]) + localFname[i].ToLower();
                if (File.Exists(localfilePath) == true)
                {
                    if (localMD5[i] != CheckMD5(localfilePath))
                    {
                        CheckIndex.Add(i);
                        Hint = "Download：" + CheckIndex.Count;
                        Debug.Log(Hint);
                    }
                }
                else
                {
                    CheckIndex.Add(i);
                    Hint = "Download：" + CheckIndex.Count;
                    Debug.Log(Hint);
                }
            }

            // 點擊重試 下載開始
            yield return new WaitUntil(WaitTiming);
            // 設定要更新的檔案
            List<WWWDownload> PathList = new List<WWWDownload>();
            // PathList[i] belongs to list entry CheckIndex[i]; the download loop relies on that
            // pairing to find local paths and IDs.
            for (int i = 0; i < CheckIndex.Count; i++)
            {
                PathList.Add(new WWWDownload() { URL = AsFolder(WebFolderSubPath[CheckIndex[i]]) + localFname[CheckIndex[i]].ToLower() });
                Debug.Log(PathList[i].URL);
            }
            #region 下載檔案位置

            // Downloads run one after another. ShowHint starts Hint_IE, the file is fetched and
            // written only on Success, and the loop then waits for Hint_IE to set Downloading
            // before it moves to the next file.
            for (int i = 0; i < PathList.Count; i++)
            {
                WWWDownload WebDownload = PathList[i];
                string localPath = AsFolder(localFolderSubPath[CheckIndex[i]]) + localFname[CheckIndex[i]].ToLower();
                if (CheckIndex.Count > 0)
                    ShowHint(localID[CheckIndex[i]], localFname[CheckIndex[i]], WebDownload, i, CheckIndex.Count);
                yield return WebDownload.StartDownload();
                if (WebDownload.Result == WWWDownload.DownloadResult.Success)
                    File.WriteAllBytes(localPath, WebDownload.WWW.bytes);
                yield return new WaitUntil(DownloadCheck);
            }
            #endregion
            // Retry is set when fewer successes were recorded than files attempted; when nothing
            // needed downloading, progress is set straight to 100.
            if (CheckIndex.Count > 0)
            {
                Debug.Log(Hint);
                if (SuccessList.Count != CheckIndex.Count)
                {
                    Debug.Log(Hint);
                    Retry = true;
                }
                else
                {
                    Hint = "Update Completion";
                    Debug.Log(Hint);
                }
            }
            else
            {
                Hint = "Update Completion";
                Debug.Log(Hint);
                DataProgress = 100;
            }
            // No Retry 存取JSON; files log
            if (Retry == false)
            {
                File.WriteAllBytes(dataPath, WebData.WWW.bytes);
                File.Delete(TempDataPath);
            }
            UpdateListFinal.Invoke();
        }

        /// <summary>
        /// Starts Hint_IE at once. A coroutine runs to its first yield inside StartCoroutine, so
        /// Downloading is already false when this returns and the following wait cannot pass early.
        /// </summary>
        public void ShowHint(int ID, string FileName, WWWDownload download, int Index, int Count)
        {
            StartCoroutine(Hint_IE(ID, FileName, download, Index, Count));

        }
        public bool DownloadCheck()
        {
            return Downloading;
        }

        /// <summary>
        /// Polls one download each frame and updates Hint and DataProgress. On Error or Timeout it
        /// records an ErrorClass and sets Retry; on Success it adds a SuccessClass. Every exit sets
        /// Downloading so that the download loop moves on.
        /// </summary>
        IEnumerator Hint_IE(int ID, string FileName, WWWDownload download, int Index, int Count)
        {
            ErrorClass EC = new ErrorClass();
            SuccessClass SC = new SuccessClass();

            // 設定下載狀態為false
            Downloading = false;
            while (download.Result != WWWDownload.DownloadResult.Success)
            {
                if (download.Progress != 0)
                {
                    // Finished files count in full and the current one by its fraction: with 1
                    // success out of 4 and Progress 0.5, this is 25 + 12.5 = 37.5.
                    DataProgress = (float)SuccessList.Count / Count * 100 + 1f / Count * download.Progress * 100;
                }

                // Index is zero-based, so the first file shows as (1/Count).
                Hint = "Download File (" + (Index + 1) + "/" + Count + ")";
                if (DebugProgress == true)
                    Debug.Log(Hint + " : " + DataProgress + "%");
                if (download.Result == WWWDownload.DownloadResult.Error)
                {
                    Hint = "Server File " + FileName + " Link Error";
                    Debug.Log(Hint);
                    EC.ID = ID;
                    EC.ErrorHint = Hint;
                    ErrorList.Add(EC);
                    Retry = true;
                    Downloading = true;
                    yield break;
                }
                if (download.Result == WWWDownload.DownloadResult.Timeout)
                {
                    Hint = "Server File " + FileName + " Timeout";
                    Debug.Log(Hint);
                    EC.ID = ID;
                    EC.ErrorHint = Hint;
                    ErrorList.Add(EC);
                    Retry = true;
                    Downloading = true;
                    yield break;
                }
                // Checking once per frame keeps this loop from blocking while WWWDownload runs.
                yield return new WaitForEndOfFrame();
            }
            if (download.Result == WWWDownload.DownloadResult.Success)
            {
                SC.ID = ID;
                SC.FileName = FileName;
                if (Index == Count)
                {
                    DataProgress = (float)SuccessList.Count / Count * 100 + 1f / Count * download.Progress * 100;
                }
                SuccessList.Add(SC);
                Downloading = true;
            }
        }

        /// <summary>
        /// Cache root, which ends in "/" in every case. It sits next to the data folder on desktop
        /// players and editors, inside the data path on WebGL and any other platform, and under
        /// persistentDataPath on Android and iOS.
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
                        // Backslashes become forward slashes so that later joins with "/" stay
                        // consistent.
                        return Directory.GetParent(Application.dataPath).FullName.Replace('\\', '/') + "/" + DownloadCacheFolder + "/";
                    case RuntimePlatform.WebGLPlayer:
                        return Application.dataPath + "/" + DownloadCacheFolder + "/";
                    case RuntimePlatform.Android:
                    case RuntimePlatform.IPhonePlayer:
                        return System.IO.Path.Combine(Application.persistentDataPath, DownloadCacheFolder) + "/";
                    default:
                        return Application.dataPath + "/" + DownloadCacheFolder + "/";
                }
            }
        }
        // 判別平台資料夾
        public static string GetPlatformFolderForAssetBundles(RuntimePlatform platform)
        {
            switch (platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.WebGLPlayer:
                    return "WebGL";
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return "Windows";
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                    return "OSX";
                default:
                    return null;
            }
        }
        // 如果沒有結尾斜線就補一個
        private static string AsFolder(string path)
        {
            // Expects a non-empty path: for an empty string this reads index -1 and throws.
            if (path[path.Length - 1] == '/')
                return path;
            else
                return path + "/";
        }
        // 路徑是否位於指定資料夾內
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            // Both sides are made absolute with forward slashes. The root gets a trailing slash so
            // that a sibling such as "Models2" cannot match a base "Models".
            string root = AsFolder(Path.GetFullPath(AsFolder(baseFolder)).Replace('\\', '/'));
            string full = Path.GetFullPath(path).Replace('\\', '/');
            // Requiring a strictly longer path means the base folder itself does not count as
            // inside.
            return full.Length > root.Length && full.StartsWith(root, System.StringComparison.Ordinal);
        }
        // 有沒有問題
        bool Error(WWW www) { return !string.IsNullOrEmpty(www.error); }

        private void OnDestroy()
        {
            // Unload(true) also destroys objects loaded from the bundle, so Assets no longer
            // refers to a live object after this.
            if (loadedBundleRes != null)
                loadedBundleRes.Unload(true);
        }
        AssetBundle loadedBundleRes;

        // 檢查檔案md5
        public string CheckMD5(string Path)
        {
            WWW DataWWW = new WWW(Path);
            using (FileStream fs = File.OpenRead(DataWWW.url))
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                // 计算文件的 MD5
                byte[] fileBytes = md5.ComputeHash(fs);
                // 返回 MD5 加密后并转成Base64String格式的值
                return System.Convert.ToBase64String(fileBytes);
            }
        }

        // 呈現web資料 (local)
        IEnumerator AssetslocalFile()
        {
            // JSON讀取位置
            string dataName = GetPlatformFolderForAssetBundles(Application.platform) + "_ModelList.json";
            // Only dataPath and the model folder are used here; this mode reads from disk and
            // never contacts the server.
            string dataPath = DownloadCachePath + dataName;
            string WebDataPath = AsFolder(DownloadWebURL) + dataName;
            string TempDataPath = DownloadCachePath + "/ModelTempList.json";
            // 下載Model位置
            string DownloadCachePath_Model = DownloadCachePath + "/" + DownloadSubFolder;

            List<int> localID = new List<int>();
            List<string> localFname = new List<string>();
            // The saved list is written only after a DownloadMod run that needs no retry; without
            // it, local loading reports FileLost.
            if (File.Exists(dataPath) == true)
            {
                string nowdata;
                using (StreamReader localsr = new StreamReader(dataPath))
                {
                    nowdata = localsr.ReadToEnd();
                }
                JSONClass nowListFile = JSON.Parse(nowdata).AsObject;
                JSONArray nowList = nowListFile["List"].AsArray;
                foreach (JSONNode item in nowList.Children)
                {
                    JSONClass obj = item.AsObject;
                    localFname.Add(obj["Name"].Value);
                }
                // PackageName must match a Name exactly, including case, because List.IndexOf uses
                // default string equality.
                int _index = localFname.IndexOf(PackageName);
                if (_index < 0)
                {
                    Hint = PackageName + " Lost";
                    FileLost = true;
                    yield break;
                }
                // Rebuilds the same Name/Name_Platform/lowercased-name path that DownloadMod
                // writes to.
                string url = AsFolder(DownloadCachePath_Model) + AsFolder(localFname[_index]) + AsFolder(localFname[_index] + "_" +
                    GetPlatformFolderForAssetBundles(Application.platform)) + localFname[_index].ToLower();
                WWWDownload fileData = new WWWDownload() { URL = "file://" + url };


                yield return fileData.StartDownload();
                Debug.Log(fileData.Result);
                Debug.Log("fileData.WWW : " + fileData.WWW.url);
                Debug.Log(url);

                // A load that succeeds but does not yield an asset bundle is handled like a
                // missing file.
                if (fileData.Result == WWWDownload.DownloadResult.Success && fileData.WWW.assetBundle != null)
                {
                    var bundleRes = fileData.WWW.assetBundle;
                    // Kept so that OnDestroy can unload it.
                    loadedBundleRes = bundleRes;
                    Debug.Log(bundleRes);
                    var reqBundleRes = bundleRes.LoadAllAssetsAsync();

                    yield return reqBundleRes;

                    Assets = reqBundleRes.asset;

                    AssetsComplete = true;
                    UpdateListFinal.Invoke();
                }
                else
                {
                    Hint = localFname[_index] + " Lost";
                    FileLost = true;
                }
            }
            else
            {
                Hint = "JSon List Lost";
                Debug.Log(Hint);
                FileLost = true;
            }
            yield return 0;
        }


        // 檢查PC網路狀態
        public bool NetWork_Status()
        {
            // Only NotReachable gives false; carrier and local network connections both count as
            // connected.
            bool result = true;
            switch (Application.internetReachability)
            {
                case NetworkReachability.NotReachable:
                    Debug.Log("網路連線失敗");
                    result = false;
                    break;
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    Debug.Log("使用移動網路連線");
                    break;
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    Debug.Log("經由Wifi或有線網路連線");
                    break;
            }
            return result;
        }



    }
    }
