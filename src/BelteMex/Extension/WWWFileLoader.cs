/*
 * Loads a URL through WWW in a coroutine on a component and exposes its state to Lua through
 * properties that are polled: IsStarted, IsDone, Result, Progress, ErrorInfo and GetLoadedData.
 * StartLoad runs at most one load at a time, tracked by ico, which the coroutine clears when it
 * ends, and OnDisable when deactivating the object stops it, so StartLoad can be called again.
 * Optional UnityEvents fire before and after each pass when DoUnityEvent is set. The static
 * helpers work on the persistent data folder with the app's bundle identifier swapped for another
 * one.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

namespace BelteMex.Extension {
    [SLua.CustomLuaClass]
    public class WWWFileLoader : MonoBehaviour {
        [SLua.CustomLuaClass]
        public enum ResourceType {
            Text,
            Bytes,
            Texture,
            Audio
        }
        public string URL;
        [SLua.DoNotToLua]
        public UnityEvent OnStartLoadFile;
        [SLua.DoNotToLua]
        public UnityEvent OnFinishLoadFile;
        public bool DoUnityEvent = true;
        public bool Loop;
        /// <summary>
        /// for android
        /// </summary>
        /// <param name="maxCnt"></param>
        /// <returns></returns>
        [SLua.DoNotToLua]
        public static string[] GetDirTest(int maxCnt,string bundleID) {
            
            // The current app's bundle identifier is replaced inside the persistent data path, so
            // the folder listed is the one with the same layout under bundleID.
            var info = new DirectoryInfo(Application.persistentDataPath.Replace(Application.bundleIdentifier,bundleID));
            List<string> paths = new List<string>();
            var dirs = info.GetDirectories();
            foreach (var item in dirs) {
                paths.Add(item.Name);
            }
            var files = info.GetFiles();
            foreach (var item in files) {
                paths.Add(item.Name);
            }
            // Directory names come first, then file names; e.g. maxCnt 3 with five entries keeps
            // the first three, and "(done)" is always appended, so at most maxCnt + 1 strings are
            // returned.
            if(paths.Count > maxCnt) {
                paths.RemoveRange(maxCnt, paths.Count - maxCnt);
            }
            paths.Add("(done)");
            return paths.ToArray();
        }

        /// <summary>
        /// for android
        /// </summary>
        /// <returns></returns>
        [SLua.DoNotToLua]
        public static int FileTest(string bundleId) {
            string path = Application.persistentDataPath.Replace(Application.bundleIdentifier, bundleId) + "/testFile.txt";
            int count = 0;
            // A missing file, or a first line that is not an integer, leaves count at 0.
            if (File.Exists(path)) {
                var reader = new StreamReader(path);
                string data = reader.ReadLine();
                int.TryParse(data, out count);
                reader.Close();
            }
            // Overwrites the file with count + 1 and returns the old value, so the first call
            // returns 0 and each later call returns one more.
            var sw = new StreamWriter(path, false);
            sw.WriteLine(count + 1);
            sw.Close();
            return count;
        }

        /// <summary>
        /// for android
        /// </summary>
        /// <returns></returns>
        [SLua.DoNotToLua]
        public static string GetAndroidPath() {
            return Application.persistentDataPath;
        }
        



        /// <summary>
        /// 目前讀取的網址
        /// </summary>
        public string CurrentURL {
            get {
                if (wwwFile != null) {
                    return wwwFile.url;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// 下載進度
        /// </summary>
        public float Progress {
            get {
                // Reports the latest request even after it has finished; it is 0 only before any
                // request was made.
                if (wwwFile != null) {
                    return wwwFile.progress;
                }
                return 0.0f;
            }
        }
        /// <summary>
        /// 結果物件
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public object GetLoadedData(ResourceType type) {
            // Returns null unless the last load finished with no error; the type only picks which
            // WWW property is read, e.g. Texture for an image and Text for a page.
            if (wwwFile != null && Result) {
                switch (type) {
                    case ResourceType.Text:
                        return wwwFile.text;
                    case ResourceType.Bytes:
                        return wwwFile.bytes;
                    case ResourceType.Texture:
                        return wwwFile.texture;
                    case ResourceType.Audio:
                        return wwwFile.audioClip;
                    default:
                        break;
                }
            }
            return null;
        }
        /// <summary>
        /// 載入的status,for lua
        /// </summary>
        public bool IsStarted {
            get {
                return wwwFile != null;
            }
        }
        /// <summary>
        /// 載入的status,for lua
        /// </summary>
        public bool IsDone {
            get;
            private set;
        }
        /// <summary>
        /// 載入完成的結果,for lua
        /// </summary>
        public bool Result {
            get;
            private set;
        }
        /// <summary>
        /// 錯誤訊息,for lua
        /// </summary>
        public string ErrorInfo;


        WWW wwwFile;        //下載的file
        private IEnumerator ico = null;

        private void Awake() {
            IsDone = false;
            Result = false;
        }
        private void OnDisable() {
            // Deactivating the object stops its coroutines, so the run is over.
            if (!gameObject.activeInHierarchy) {
                ico = null;
            }
        }
        /// <summary>
        /// 開始讀取URL,for lua
        /// </summary>
        public void StartLoad() {
            // ico is non-null while a run is active, so calls made during a download are ignored
            // rather than starting coroutines in parallel.
            if (ico == null) {
                IsDone = false;
                Result = false;
                ico = startLoadFile();
                StartCoroutine(ico);
            }
        }

        /// <summary>
        /// 讀取文件
        /// </summary>
        /// <returns>The load file.</returns>
        IEnumerator startLoadFile() {
            do {
                if (DoUnityEvent) {
                    OnStartLoadFile.Invoke();
                }
                // Loop is cleared at the start of every pass, so another pass runs only if
                // something sets Loop to true again before the pass ends, such as a listener on
                // OnFinishLoadFile.
                Loop = false;
                // An empty URL finishes at once with IsDone true and Result false, without any
                // request and without touching ErrorInfo.
                if (string.IsNullOrEmpty(URL)) {
                    if (DoUnityEvent) {
                        OnFinishLoadFile.Invoke();
                    }
                    IsDone = true;
                    if (Loop) {
                        continue;
                    }
                    ico = null;
                    yield break;
                }
                wwwFile = new WWW(URL);
                // Yielding the WWW suspends the coroutine until the download completes.
                yield return wwwFile;
                IsDone = true;
                if (!string.IsNullOrEmpty(wwwFile.error)) {
                    Result = false;
                    ErrorInfo = wwwFile.error;
                } else {
                    Result = true;
                    ErrorInfo = string.Empty;
                }
                if (DoUnityEvent) {
                    OnFinishLoadFile.Invoke();
                }
                if (Loop) {
                    continue;
                }
                // Clearing ico before leaving lets StartLoad begin a new run.
                ico = null;
            } while (Loop);
        }
    }
};
