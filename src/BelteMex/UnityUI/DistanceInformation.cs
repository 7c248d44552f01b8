using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using BelteMex;
using BelteMex.GUITool;

namespace BelteMex.UnityUI
{
    /// <summary>
    /// Distance information class.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class DistanceInformation : MonoBehaviour
    {
        /// <summary>
        /// The From RectTransform.
        /// </summary>
        public RectTransform From;

        /// <summary>
        /// The To RectTransform.
        /// </summary>
        public RectTransform To;

        /// <summary>
        /// The Arrow's From RectTransform.
        /// </summary>
        public RectTransform ArrowFrom;

        /// <summary>
        /// The Arrow's To RectTransform.
        /// </summary>
        public RectTransform ArrowTo;

        /// <summary>
        /// The Arrow's Body RectTransform.
        /// </summary>
        public RectTransform ArrowBody;

        /// <summary>
        /// The Info RectTransform.
        /// </summary>
        public RectTransform Info;

        /// <summary>
        /// Sets the color value for Front/End Text.
        /// </summary>
        public Color StartColor = Color.white;

        /// <summary>
        /// The info text.
        /// </summary>
        public TypesettingText InfoText;
        
        /// <summary>
        /// The scale of the value.
        /// The unit of 'From' and 'To' is the pixel.
        /// </summary>
        public float ValueScale = 1f;

        /// <summary>
        /// Gets or sets the text front.
        /// </summary>
        /// <value>The text front.</value>
        public string TextFront = string.Empty;

        /// <summary>
        /// The formation of the text.
        /// </summary>
        public string TextFormat = "0";

        /// <summary>
        /// Gets or sets the text end.
        /// </summary>
        /// <value>The text end.</value>
        public string TextEnd = string.Empty;

        /// <summary>
        /// The offset size above which the arrows point outward.
        /// </summary>
        public float SiwtchSize;

        /// <summary>
        /// The budy decrease size.
        /// </summary>
        public float BudyDecreaseSize;

        /// <summary>
        /// The abs text.
        /// </summary>
        public bool AbsText = true;

        /// <summary>
        /// The start value.
        /// </summary>
        public float StartValue;

        /// <summary>
        /// The group for set color.
        /// </summary>
        public Graphic[] GroupForSetColor;

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        /// <value>The offset.</value>
        public float Offset
        {
            get
            {
                return offset;
            }

            set
            {
                offset = value;
                // Both the switch test and the arrow body length use the absolute offset, so
                // negative distances work the same way.
                var distance = Mathf.Abs(offset);
                // Above SiwtchSize the arrows sit at the two ends pointing outward with a body
                // between them; at or below it they flip to point inward and the body is hidden.
                if (distance > SiwtchSize)
                {
                    From.anchoredPosition = new Vector2(0.0f, 0.0f);
                    To.anchoredPosition = new Vector2(0.0f, offset);

                    ArrowFrom.anchoredPosition = new Vector2(0.0f, 0.0f);
                    ArrowFrom.localEulerAngles = new Vector3(0, 0, offset > 0 ? 180 : 0);
                    ArrowTo.anchoredPosition = new Vector2(0.0f, offset);
                    ArrowTo.localEulerAngles = new Vector3(0, 0, offset > 0 ? 0 : 180);
                    ArrowBody.anchoredPosition = new Vector2(ArrowBody.anchoredPosition.x, offset < 0 ? -BudyDecreaseSize / 2 : BudyDecreaseSize / 2 );
                    // Body length is the distance less BudyDecreaseSize; e.g. offset -100 with 20
                    // gives length 80, shifted by -10.
                    ArrowBody.sizeDelta = new Vector2(ArrowBody.sizeDelta.x, distance - BudyDecreaseSize);
                    ArrowBody.localEulerAngles = new Vector3(0, 0, offset < 0 ? 180 : 0);
                }
                else
                {
                    From.anchoredPosition = new Vector2(0.0f, 0.0f);
                    To.anchoredPosition = new Vector2(0.0f, offset);

                    ArrowFrom.anchoredPosition = new Vector2(0.0f, 0.0f);
                    ArrowFrom.localEulerAngles = new Vector3(0, 0, offset > 0 ? 0 : 180);
                    ArrowTo.anchoredPosition = new Vector2(0.0f, offset);
                    ArrowTo.localEulerAngles = new Vector3(0, 0, offset > 0 ? 180 : 0);
                    ArrowBody.anchoredPosition = new Vector2(ArrowBody.anchoredPosition.x, 0);
                    ArrowBody.sizeDelta = new Vector2(ArrowBody.sizeDelta.x, 0);
                }
                // The label sits halfway between the two ends.
                Info.anchoredPosition = new Vector2(Info.anchoredPosition.x, offset / 2.0f);
                // Text is the distance times ValueScale formatted with TextFormat; e.g. offset
                // -12.4, AbsText, scale 1 and format "0" give "12".
                InfoText.Text = TextFront
                    + ((AbsText ? Mathf.Abs(offset) : offset) * ValueScale).ToString(TextFormat) 
                        + TextEnd;
            }
        }

        /// <summary>
        /// The offset.
        /// </summary>
        private float offset;

        /// <summary>
        /// Gets the rect transform.
        /// </summary>
        /// <value>The rect transform.</value>
        public RectTransform rectTransform
        {
            private set;
            get;
        }

        /// <summary>
        /// Awake this instance.
        /// </summary>
        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Inits the co.
        /// </summary>
        /// <returns>The co.</returns>
        IEnumerator InitCo()
        {
            // Waiting until end of frame lets other components finish their setup before colours
            // and the start value are applied.
            yield return new WaitForEndOfFrame();
            foreach (var g in GroupForSetColor)
            {
                g.color = StartColor;
            }
            InfoText.Color = StartColor;
            Offset = StartValue;
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start()
        {
            StartCoroutine(InitCo());
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        void Update()
        {
        }
    }
}
