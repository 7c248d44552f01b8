/*
 * Circular slider that maps Value onto an arc from StartAngle to EndAngle degrees and lets the
 * mouse drag a button around that arc. Start looks up the canvas, UIDrag and scaler on UIRoot,
 * builds OnChangeValue from OnChangeValueInfo, and draws the initial state. OnUpdateValue places
 * the button and sets the progress fill from Value. Update records whether a press began on the
 * button. While that press is held, it turns the pointer into an angle, clamps it, converts it
 * back into Value, lets OnChangeValue adjust the result if set, and redraws.
 */
namespace BelteMex.UnityUI
{
    using BelteMex.ProgramTool;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class CircleSlider : MonoBehaviour
    {
        [ObjectField("UIRoot")]
        public GameObject UIRoot;

        [ObjectField("SliderButton")]
        public Image SliderButton;
        [ObjectField("SliderCenter")]
        public Image SliderCenter;
        [ObjectField("SliderProgress")]
        public Image SliderProgress;

        [ObjectField("Range")]
        public float Range = 100f;
        [ObjectField("Radius")]
        public float Radius = 100f;
        [ObjectField("StartAngle")]
        public float StartAngle = 110f;
        [ObjectField("EndAngle")]
        public float EndAngle = 430f;

        [ObjectField("Value")]
        public float Value;
        [ObjectField("Base")]
        public float Base;

        public DelegateInformation OnChangeValueInfo;
        public Func<float, float, float> OnChangeValue;
        private UIDrag UIRootDrag;
        private Canvas UIRootCanvas;

        private UnityEngine.UI.CanvasScaler Scaler;

        private bool isClick;
        public bool IsClick
        {
            get { return isClick; }
        }

        // Use this for initialization
        void Start()
        {
            UIRootCanvas = UIRoot.GetComponent<Canvas>();
            Scaler = UIRoot.GetComponent<CanvasScaler>();
            UIRootDrag = UIRoot.GetComponent<UIDrag>();
            OnChangeValue = OnChangeValueInfo.DelegateMethod<Func<float, float, float>>();

            OnUpdateValue();
        }

        float GetAngle()
        {
            // Linear map from Value to degrees. With the defaults (Base 0, Range 100, 110 to 430),
            // a Value of 50 gives 50 / 100 * 320 + 110 = 270.
            return (Value - Base) / Range * (EndAngle - StartAngle) + StartAngle;
        }

        public void OnUpdateValue()
        {
            float angle = GetAngle();

            // The fill is measured from 90 degrees, so angle 110 gives 20/360 ≈ 0.056 and angle
            // 430 gives 340/360 ≈ 0.944.
            SliderProgress.fillAmount = (angle - 90) / 360f; 

            angle = angle * Mathf.PI / 180f;
            SliderButton.rectTransform.anchoredPosition = Radius * new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
        }

        // Update is called once per frame
        void Update()
        {
            Vector2 p = Input.mousePosition;

            // Dragging counts only if the press starts over SliderButton. Releasing the button
            // anywhere clears it.
            if (Input.GetMouseButtonDown(0) && UnityUIUtility.GetPointerOverUIObject(UIRootCanvas, p, SliderButton.gameObject))
            {
                isClick = true;
            }

            if (Input.GetMouseButtonUp(0))
            {
                isClick = false;
            }

            if (Input.GetMouseButton(0) && isClick)
            {
                Vector2 p2 = UIRootDrag.TransformMouse(p);
                // Convert mouse position to UI-Root position
                Vector2 sliderCenter = UnityUIUtility.GetPointInUICanvas(SliderCenter.rectTransform, UIRoot, new Vector2(0, 0));
                Vector2 mp = p2 - sliderCenter;
                // Pointer moves are ignored while the squared distance from the centre is at most
                // Radius * 0.8, so no direction is taken from a point at or near the centre.
                if (Vector2.SqrMagnitude(mp) > Radius * 0.8f)
                {
                    mp.Normalize();

                    float oldAngle = GetAngle();

                    float angle = Mathf.Atan2(mp.y, mp.x) * 180 / Mathf.PI;

                    // Atan2 yields -180..180. Angles up to 90 are shifted by 360, so the result
                    // lies in (90, 450], matching the default 110..430 arc. A pointer straight to
                    // the right gives 0, which becomes 360.
                    if (angle <= 90)
                    {
                        angle += 360;
                    }

                    // A jump of more than 180 degrees keeps the old angle, so crossing the gap
                    // between the arc ends does not flip the value from one end to the other.
                    if (Mathf.Abs(angle - oldAngle) > 180)
                    {
                        angle = oldAngle;
                    }

                    if (angle < StartAngle)
                        angle = StartAngle;

                    if (angle > EndAngle)
                        angle = EndAngle;

                    float oldValue = Value;

                    // Inverse of GetAngle. With the defaults, angle 270 gives 0 + 160 / 320 * 100
                    // = 50.
                    Value = Base + (angle - StartAngle) / (EndAngle - StartAngle) * Range;

                    if (OnChangeValue != null)
                    {
                        // The callback receives the new and the previous value, and its return
                        // value replaces Value.
                        Value = OnChangeValue.Invoke(Value, oldValue);
                    }

                    OnUpdateValue();
                }
            }
        }
    }
}
