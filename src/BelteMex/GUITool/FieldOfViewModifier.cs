/*
 * Keeps a perspective camera's vertical field of view matched to its pixel size, so the horizontal
 * coverage stays the same as at the reference. In fixed mode each new value is computed from
 * FixedFieldOfView at FixedWidth by FixedHeight. Otherwise it is derived from the current field of
 * view and the last recorded size, so changes build on each other and a clamped value carries into
 * the next resize. Update reacts only when the size changes, while ForceUpdate applies the same
 * step unconditionally.
 */
using UnityEngine;
using BelteMex.PropertyDrawerLib;

namespace BelteMex.GUITool {
    public class FieldOfViewModifier : MonoBehaviour {
        public Camera targetCamera;
        public bool UseFixedValue = true;
        [Header("UseFixedValue param")]
        [ShowIfCondition("editor_UseFixedValue")]
        public int FixedWidth = 1920;
        [ShowIfCondition("editor_UseFixedValue")]
        public int FixedHeight = 1080;
        [ShowIfCondition("editor_UseFixedValue")]
        public float FixedFieldOfView = 45.0f;
        public bool MaxLimit;
        [ShowIfCondition("editor_MaxLimit")]
        public float Max;
        public bool MinLimit = true;
        [ShowIfCondition("editor_MinLimit")]
        public float Min = 45;

        /// <summary>
        /// Keeps tan(fov/2) times aspect constant; e.g. 45 degrees at 1920x1080 moved to 1440x1080
        /// gives atan(0.4142 * 1.333) * 2, about 57.8 degrees.
        /// </summary>
        public static float GetNewFieldOfView(float oldFov,float oldW,float oldH,float newW,float newH) {
            return Mathf.Atan(Mathf.Tan((Mathf.Deg2Rad * oldFov) / 2) * (oldW * newH) / (oldH * newW)) * Mathf.Rad2Deg * 2;
        }

        int lastW;
        int lastH;
        // Use this for initialization
        void Start() {
            // Falls back to the main camera; the starting pixel size is recorded so that the first
            // Update sees no change.
            if(targetCamera == null) {
                targetCamera = Camera.main;
            }
            //記錄初始寬高
            lastW = targetCamera.pixelWidth;
            lastH = targetCamera.pixelHeight;
        }

        /// <summary>
        /// Same steps as Update without the size check, so new settings take effect at once without
        /// a resize.
        /// </summary>
        public void ForceUpdate() {
            if (UseFixedValue) {
                var newfov = GetNewFieldOfView(FixedFieldOfView,
                                               FixedWidth, FixedHeight,
                                               targetCamera.pixelWidth, targetCamera.pixelHeight);
                // Max is applied before Min, so Min wins when Min exceeds Max; with MinLimit on
                // and the default Min of 45, any value under 45 is raised to 45.
                if (MaxLimit && newfov > Max) {
                    newfov = Max;
                }
                if (MinLimit && newfov < Min) {
                    newfov = Min;
                }
                targetCamera.fieldOfView = newfov;
                lastW = targetCamera.pixelWidth;
                lastH = targetCamera.pixelHeight;
            } else {
                // Building on fieldOfView means that a change made to the camera elsewhere becomes
                // the base for the next resize.
                var newfov = GetNewFieldOfView(targetCamera.fieldOfView,
                                               lastW, lastH,
                                               targetCamera.pixelWidth, targetCamera.pixelHeight);
                if (MaxLimit && newfov > Max) {
                    newfov = Max;
                }
                if (MinLimit && newfov < Min) {
                    newfov = Min;
                }
                targetCamera.fieldOfView = newfov;
                lastW = targetCamera.pixelWidth;
                lastH = targetCamera.pixelHeight;
            }
        }
        // Update is called once per frame
        void Update() {
            if (UseFixedValue) {
                // lastW and lastH are updated only after a change is applied, so each resize is
                // handled once.
                if (lastW != targetCamera.pixelWidth || lastH != targetCamera.pixelHeight) {
                    var newfov = GetNewFieldOfView(FixedFieldOfView,
                                                   FixedWidth, FixedHeight,
                                                   targetCamera.pixelWidth, targetCamera.pixelHeight);
                    if (MaxLimit && newfov > Max) {
                        newfov = Max;
                    }
                    if (MinLimit && newfov < Min) {
                        newfov = Min;
                    }
                    targetCamera.fieldOfView = newfov;
                    lastW = targetCamera.pixelWidth;
                    lastH = targetCamera.pixelHeight;
                }
            } else {
                if (lastW != targetCamera.pixelWidth || lastH != targetCamera.pixelHeight) {
                    var newfov = GetNewFieldOfView(targetCamera.fieldOfView,
                                                   lastW, lastH,
                                                   targetCamera.pixelWidth, targetCamera.pixelHeight);
                    if (MaxLimit && newfov > Max) {
                        newfov = Max;
                    }
                    if (MinLimit && newfov < Min) {
                        newfov = Min;
                    }
                    targetCamera.fieldOfView = newfov;
                    lastW = targetCamera.pixelWidth;
                    lastH = targetCamera.pixelHeight;
                }
            }
        }
    }
}
