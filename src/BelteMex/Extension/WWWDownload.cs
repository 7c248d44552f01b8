/*
 * Downloads one URL with Unity's WWW as a coroutine, reports progress through OnPrgress, and
 * leaves the outcome in Result and ErrorMessage for the Lua side to read. TimeOut limits the time
 * spent without progress, not the total time, because Time is reset whenever progress rises.
 * GetEnumerator lets the object itself be handed to a coroutine runner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BelteMex.Extension {
    [SLua.CustomLuaClass]
    [Serializable]
    public class WWWDownload : EnumeratorContainer {
        [SLua.CustomLuaClass]
        public enum DownloadResult {
            Unknown,
            Success,
            Error,
            Timeout
        }
        public string URL;
        public float Time = 0;
        public float TimeOut = 10f;
        public float Progress = 0.0f;
        public string ErrorMessage = string.Empty;
        public DownloadResult Result = DownloadResult.Unknown;
        [SLua.DoNotToLua] // do not expore to lua
        public Action<float> OnPrgress = null;
        WWW www = null;
        public WWW WWW { get { return www; } }

        /// <summary>
        /// EnumeratorContainer繼承，,提供coroutine使用Enumerator,,使StartDownload可被轉型成IEnumerator
        /// </summary>
        /// <returns></returns>
        [SLua.DoNotToLua] // do not expore to lua
        public override IEnumerator GetEnumerator() {
            // Each call builds a new StartDownload run, so enumerating twice starts a second WWW
            // request and resets Time and Progress.
            return StartDownload();
        }
        [SLua.DoNotToLua] // do not expore to lua
        public IEnumerator StartDownload() {
            www = new WWW(URL);
            Time = 0f;
            Progress = 0f;
            if (OnPrgress != null) {
                OnPrgress.Invoke(Progress);
            }
            // Loops once per frame; e.g. with TimeOut 10, a download stuck at 0.4 leaves the loop
            // after just over 10 seconds of frame time with isDone still false, which gives
            // Timeout.
            while (!www.isDone && Time <= TimeOut) {
                if (www.progress > Progress) {
                    Time = 0f;
                    Progress = www.progress;
                    if (OnPrgress != null) {
                        OnPrgress.Invoke(Progress);
                    }
                } else {
                    Time += UnityEngine.Time.deltaTime;
                }
                yield return new WaitForEndOfFrame();
            }

            // Result stays Unknown until this point, and ErrorMessage is written only on the Error
            // branch.
            if (www.isDone) {
                if (string.IsNullOrEmpty(www.error)) {
                    Result = DownloadResult.Success;
                } else {
                    Result = DownloadResult.Error;
                    ErrorMessage = www.error;
                }
            } else {
                Result = DownloadResult.Timeout;
            }


        }
    }
};
