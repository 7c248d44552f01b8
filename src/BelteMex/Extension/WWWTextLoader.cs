/*
 * Feeds a string to OnApply at each stage of the base download: a loading placeholder when the
 * request starts, an error placeholder on failure or timeout, and the downloaded text on success.
 * UseTextAsset picks whether the placeholders come from the TextAsset fields or from the string
 * fields.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BelteMex.Extension {
    [SLua.CustomLuaClass]
    public class WWWTextLoader : WWWResourceLoader {
        public bool UseTextAsset = false;
        public string LoadingData;
        public string ErrorData;
        public TextAsset LoadingAsset;
        public TextAsset ErrorAsset;
        [SLua.DoNotToLua]
        public StringUnityEvent OnApply;

        
        protected override void OnStartLoad() {
            if (UseTextAsset) {
                OnApply.Invoke(LoadingAsset.text);
            } else {
                OnApply.Invoke(LoadingData);
            }
        }

        protected override void OnError() {
            if (UseTextAsset) {
                OnApply.Invoke(ErrorAsset.text);
            } else {
                OnApply.Invoke(ErrorData);
            }
        }

        protected override void OnSuccess(WWW result) {
            OnApply.Invoke(result.text);
        }
    }
};
