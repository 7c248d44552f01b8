/*
 * Keeps a UI tied to a reference resolution as ViewCamera's pixel size changes. OnCalculateRate
 * runs in Awake when the component is enabled, in OnEnable or Start until it has run once, and
 * from Update whenever the pixel size changes. It works out a scale rate, can correct and invert
 * it, and lets OnModifyScaleRate listeners replace it. It then applies the rate either to
 * TargetCamera, as a viewport rect or an orthographic size, or to Target's local scale, and
 * finally raises OnChangeScreenSize.
 */
using UnityEngine;
using UnityEngine.Events;
using BelteMex.PropertyDrawerLib;

namespace BelteMex.GUITool
{
    public class ScaleWithCanvas : MonoBehaviour
    {
        public Camera ViewCamera;

        /// <summary>
        /// Virtual resolution. Its height always stays at StartResolution.y and its width follows
        /// the camera's aspect.
        /// </summary>
        private Vector2 Resolution;
        
        public Vector2 StartResolution = new Vector2(1920, 1080);
        public Vector2 ScaleRange = new Vector2(0.01f, 1f);

        public bool AutoCorrectFitWidth;
        [ShowIfCondition("Editor_AutoCorrectFitWidth")]
        public int FitWidth = 1920;
        [ShowIfCondition("Editor_AutoCorrectFitWidth")]
        public float CorrectScale = 1f;
        [ShowIfCondition("Editor_AutoCorrectFitWidth")]
        public Vector2 AutoCorrectFitScaleRange = new Vector2(0.01f, 1f);

        public bool ScaleCamera;

        [ShowIfCondition(true, "ScaleCameraCond")]
        public Transform Target;

        [ShowIfCondition(false, "ScaleCameraCond")]
        public Camera TargetCamera;

        [ShowIfCondition(false, "ScaleCameraCond")]
        //only used when ScaleCamera is true
        public float BaseOrthoSize;

        [ShowIfCondition(false, "ScaleCameraCond")]
        //only used when ScaleCamera is true
        public bool UseViewportRect;
        [ShowIfCondition("ScaleCameraCond2")]
        public bool MatchOnHeight;
        [ShowIfCondition("ScaleCameraCond2")]
        public float Left;
        [ShowIfCondition("ScaleCameraCond2")]
        public float Right;
        [ShowIfCondition("ScaleCameraCond2")]
        public float Top;
        [ShowIfCondition("ScaleCameraCond2")]
        public float Bottom;

        /*  OnModifyScaleRate is called before OnChangeScreenSize when the screen size be changed.
            You can use this event to modify the scale rate(OnChangeScreenSizeScaleRate).
        */
        public UnityEvent OnModifyScaleRate;
        public UnityEvent OnChangeScreenSize;

        public bool InverseRate;
        public float OnChangeScreenSizeScaleRate = 1f;

        private int lastScreenWidth;
        private int lastScreenHeight;
        private bool started;

        void Awake()
        {
            Resolution = StartResolution;
            // Baseline pixel size that Update compares against to detect a resize.
            lastScreenWidth = ViewCamera.pixelWidth;
            lastScreenHeight = ViewCamera.pixelHeight;
            if (enabled)
            {
                OnCalculateRate();
            }
        }

        void OnEnable()
        {
            if (!started)
                OnCalculateRate();
        }

        void Start()
        {
            if (!started)
                OnCalculateRate();
        }

        public void OnCalculateRate()
        {
            Vector2 last = Resolution;
            // Example: with a start of 1920x1080 and a camera of 1280x1024, the width becomes
            // 1080*1280/1024 = 1350, so the rate is 1350/1920, about 0.703, before clamping to
            // ScaleRange.
            Resolution = new Vector2(last.y * ViewCamera.pixelWidth / ViewCamera.pixelHeight, last.y);
            float rate = Mathf.Clamp(Resolution.x / StartResolution.x, ScaleRange.x, ScaleRange.y);
            if (AutoCorrectFitWidth)
            {
                // Example with FitWidth 1600 and CorrectScale 1: (1920*0.703 - 320)/1600 =
                // 1030/1600, about 0.644, which is then clamped to AutoCorrectFitScaleRange.
                rate = Mathf.Clamp( (CorrectScale * (StartResolution.x * rate - (StartResolution.x - FitWidth)) ) / FitWidth,
                    AutoCorrectFitScaleRange.x, AutoCorrectFitScaleRange.y);
            }

            // The rate > 0 check avoids dividing by zero when a range allows 0.
            if (InverseRate && rate > 0f)
                rate = 1f / rate;

            // The rate is written to the public field before the event and read back after it, so
            // listeners can replace it.
            OnChangeScreenSizeScaleRate = rate;
            OnModifyScaleRate.Invoke();
            rate = OnChangeScreenSizeScaleRate;

            if (ScaleCamera)
            {
                if (UseViewportRect)
                {
                    Rect r = new Rect();

                    Vector2 realRes;
                    float padWidth = 0f, padHeight = 0f;
                    if (MatchOnHeight)
                    {
                        realRes = Resolution;
                    }
                    else
                    {
                        // Fits the start resolution inside the current aspect and pads the longer
                        // axis. Example: start 1920x1080 (0.5625) with a camera of 1024x768 (0.75)
                        // gives realRes 1920x1440 and padHeight (1440-1080)/2 = 180.
                        float rateStart = StartResolution.y / StartResolution.x;
                        float rateNow = (float)ViewCamera.pixelHeight / ViewCamera.pixelWidth;
                        if (rateNow >= rateStart)
                        {
                            float h = StartResolution.x * rateNow;
                            realRes = new Vector2(StartResolution.x, h);
                            padHeight = (h - StartResolution.y) * 0.5f;
                        }
                        else
                        {
                            float w = StartResolution.y / rateNow;
                            realRes = new Vector2(w, StartResolution.y);
                            padWidth = (w - StartResolution.x) * 0.5f;
                        }
                    }

                    // Margins plus padding, divided by realRes, give a normalized rect. In the
                    // example above with zero margins, r.y = 180/1440 = 0.125 and r.height =
                    // 1080/1440 = 0.75.
                    float dw = Left + padWidth;
                    float dh = Bottom + padHeight;
                    float rw = realRes.x - Right - Left - 2f * padWidth;
                    float rh = realRes.y - Bottom - Top - 2f * padHeight;

                    r.x = dw / realRes.x;
                    r.width = rw / realRes.x;
                    r.y = dh / realRes.y;
                    r.height = rh / realRes.y;
                    TargetCamera.rect = r;

                    // With a viewport rect the visible area shrinks instead, so the orthographic
                    // size stays at its base value.
                    TargetCamera.orthographicSize = BaseOrthoSize;
                }
                else
                {
                    // A smaller rate widens the view. For example, BaseOrthoSize 5 at rate 0.5
                    // gives 10.
                    TargetCamera.orthographicSize = BaseOrthoSize / rate;
                }
            }
            else
            {
                Target.localScale = new Vector3(rate, rate, 1f);
            }

            OnChangeScreenSize.Invoke();
            // Once set, OnEnable and Start skip recalculation, and Update alone reacts to later
            // size changes.
            started = true;
        }

        void Update()
        {
            if (lastScreenWidth != ViewCamera.pixelWidth || lastScreenHeight != ViewCamera.pixelHeight)
            {
                lastScreenWidth = ViewCamera.pixelWidth;
                lastScreenHeight = ViewCamera.pixelHeight;
                OnCalculateRate();
            }
        }
    }
}
