/*
 * Supplies a texture at each stage of the base download: LoadingData when the request starts,
 * ErrorData on failure or timeout, and the downloaded image on success. Every stage fires both
 * OnApplyTexture and OnApplyResource.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace BelteMex.Extension {

    [SLua.CustomLuaClass]
    public class WWWTextureLoader : WWWResourceLoader {

        /// <summary>
        /// A non-generic subclass lets Unity serialize the event and show it in the Inspector.
        /// </summary>
        [System.Serializable]
        public class TextureEvent : UnityEvent<Texture2D> {
        }
        public Texture2D LoadingData;
        public Texture2D ErrorData;
        [SLua.DoNotToLua]
        public TextureEvent OnApplyTexture;
        [SLua.DoNotToLua]
        public ObjectUnityEvent OnApplyResource;

        protected override void OnStartLoad() {
            OnApplyTexture.Invoke(LoadingData);
            OnApplyResource.Invoke(LoadingData);
        }

        protected override void OnError() {
            OnApplyTexture.Invoke(ErrorData);
            OnApplyResource.Invoke(ErrorData);
        }
        protected override void OnSuccess(WWW result) {
            // Each read of result.texture makes a new texture, so it is read once for both events.
            Texture2D texture = result.texture;
            OnApplyTexture.Invoke(texture);
            OnApplyResource.Invoke(texture);

        }
    }
};
