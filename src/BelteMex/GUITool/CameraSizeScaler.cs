/*
 * Tracks a camera's pixel size and publishes a Scale equal to the new aspect ratio divided by the
 * old one, raising OnChangeScreenSize whenever the size changes. With UseFixedSize the old size is
 * always the FixedWidth by FixedHeight reference; otherwise it is the previous pixel size, so
 * Scale describes only the latest change.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using BelteMex.PropertyDrawerLib;
namespace BelteMex.GUITool {
    public class CameraSizeScaler : IScaler{

        public UnityEvent OnChangeScreenSize;

        public bool UseFixedSize = true;
        [ShowIfCondition("editor_UseFixedSize")]
        public int FixedWidth = 1920;
        [ShowIfCondition("editor_UseFixedSize")]
        public int FixedHeight = 1080;
        public Camera targetCamera;
        public bool InverseSccale = false;
        //Current scale
        float scale;
        public override float Scale {
            get {
                return scale;
            }
        }
        [HideInInspector]
        public int ScreenWidth = 0;
        [HideInInspector]
        public int ScreenHeight = 0;

        /// <summary>
        /// E.g. a 1920x1080 reference and a 1440x1080 screen give 1080*1440 / (1920*1080) = 0.75
        /// normally, and 1.333 when InverseSccale is set.
        /// </summary>
        private void onchange(int oldW,int oldH,int newW,int newH) {
            if (InverseSccale) {
                scale = (float)(oldW * newH) / (oldH * newW);
            } else {
                scale = (float)(oldH * newW) / (oldW * newH);
            }

            ScreenWidth = newW;
            ScreenHeight = newH;
            OnChangeScreenSize.Invoke();
        }

        void Start() {
            if (UseFixedSize) {
                onchange(FixedWidth, FixedHeight, targetCamera.pixelWidth, targetCamera.pixelHeight);
            } else {
                ScreenWidth = targetCamera.pixelWidth;
                ScreenHeight = targetCamera.pixelHeight;
                // In relative mode the first size is only recorded: Scale starts at 1 and no event
                // fires until the size changes.
                scale = 1.0f;
            }
        }

        // Update is called once per frame
        void Update() {
            // Polled every frame against ScreenWidth and ScreenHeight, which onchange sets to the
            // last size seen.
            if (ScreenWidth != targetCamera.pixelWidth || ScreenHeight != targetCamera.pixelHeight) {
                if (UseFixedSize) {
                    onchange(FixedWidth, FixedHeight, targetCamera.pixelWidth, targetCamera.pixelHeight);
                } else {
                    onchange(ScreenWidth, ScreenHeight, targetCamera.pixelWidth, targetCamera.pixelHeight);
                }
            }
        }
    }
}
