/*
 * Base component that downloads URL once StartLoad becomes true and maps the outcome onto the
 * OnStartLoad, OnSuccess and OnError hooks of a subclass, with "success", "error" or "timeout"
 * written to Result. TimeOut counts only frames without progress and resets whenever progress
 * rises.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

#region WWW OnLoadEvent

namespace BelteMex.Extension {
    [SLua.CustomLuaClass]
    public abstract class WWWResourceLoader : MonoBehaviour {
        public string ID;
        public bool StartLoad;
        public float TimeOut = 10f;
        public string URL;
        public string Result = string.Empty;
        public string Error;
        public bool AutoDestroyGameObject;

        IEnumerator Start() {
            // StartLoad is polled every frame, so setting it from Lua or the Inspector at any time
            // begins the download.
            while (!StartLoad) {
                yield return new WaitForEndOfFrame();
            }
            OnStartLoad();
            WWW www = new WWW(URL);
            var t = 0f;
            var progress = 0.0f;
            while (!www.isDone && t <= TimeOut) {
                if (www.progress > progress) {
                    ///當大於progress刷新計時器
                    t = 0f;
                    ///更新progress，直到isDone
                    progress = www.progress;
                    yield return new WaitForEndOfFrame();
                } else {
                    //每秒更新計數
                    t += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }
            }
            if (www.isDone) {
                if (string.IsNullOrEmpty(www.error)) {
                    Result = "success";
                    OnSuccess(www);
                } else {
                    Result = "error";
                    Error = www.error;
                    OnError();
                }

            } else {
                // A timeout calls the same OnError hook as a failed request and leaves Error
                // unchanged, so Result is what tells the two apart.
                Result = "timeout";
                OnError();
            }
            // Released once its outcome is handed on; after a timeout this stops the transfer.
            www.Dispose();
            // Runs after every outcome, so the object is destroyed whether the load succeeded,
            // failed or timed out.
            if (AutoDestroyGameObject) {
                Destroy(gameObject);
            }
        }

        protected abstract void OnStartLoad();
        protected abstract void OnError();
        protected abstract void OnSuccess(WWW result);
    }
}
#endregion
