/*
 * Sets an orthographic camera's size to OriginalSize divided by the Scale of a CameraSizeScaler,
 * clamped by the optional Max and Min. OnCameraChangeSize does the update whenever it is called,
 * for example from the scaler's OnChangeScreenSize event.
 */
using UnityEngine;
using UnityEngine.UI;
using BelteMex.PropertyDrawerLib;

namespace BelteMex.GUITool {
    /// <summary>
    /// for 2D camera only(use orthographicSize)
    /// </summary>
    public class CameraSize : MonoBehaviour {


        public Camera targetCamera;
        public float OriginalSize = 5.0f;
        public bool MaxLimit;
        [ShowIfCondition("editor_MaxLimit")]
        public float Max = 5.0f;
        public bool MinLimit = true;
        [ShowIfCondition("editor_MinLimit")]
        public float Min = 5.0f;
        public bool InitSizeWithCamera = true;
        public CameraSizeScaler Scaler;
        // Use this for initialization
        void Awake() {
            if(InitSizeWithCamera && targetCamera != null) {
                // The camera's size at Awake becomes the base, so the OriginalSize typed in the
                // editor is used only when InitSizeWithCamera is off.
                OriginalSize = targetCamera.orthographicSize;
                if(Min < OriginalSize) {
                    Min = OriginalSize;
                }
                if(Max > OriginalSize) {
                    Max = OriginalSize;
                }
            }
        }

        public void OnCameraChangeSize() {
            // E.g. OriginalSize 5 and Scale 0.75 give 6.67 before clamping; Max is applied first
            // and Min second, so Min wins when the two conflict.
            float target = OriginalSize / Scaler.Scale;
            if(MaxLimit && target > Max) {
                target = Max; 
            }
            if (MinLimit && target < Min) {
                target = Min;
            }
            targetCamera.orthographicSize = target;
        }
    }
}
