using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace BelteMex.UnityUI
{
    /// <summary>
    /// Outlined text.
    /// </summary>
    [ExecuteInEditMode]
    public class OutlinedText: MonoBehaviour {
        /// <summary>
        /// Text body.
        /// </summary>
        public Text Body;

        /// <summary>
        /// Text shadow.
        /// </summary>
        public Text Shadow;

        /// <summary>
        /// Copy the size of the text component of the shadow for if the component of text is resized to.
        /// </summary>
        public bool CopySize = true;

        /// <summary>
        /// Copies the text and its settings from Shadow to Body.
        /// </summary>
        public void OnTextPropertyChanged()
        {
            if (CopySize)
            {
                // The body takes the shadow's size so both texts wrap and line up the same way.
                Body.rectTransform.sizeDelta = Shadow.rectTransform.sizeDelta;
            }

            Body.lineSpacing = Shadow.lineSpacing;
            Body.alignment = Shadow.alignment;
            Body.horizontalOverflow = Shadow.horizontalOverflow;
            Body.verticalOverflow = Shadow.verticalOverflow;
            Body.resizeTextForBestFit = Shadow.resizeTextForBestFit;
            Body.supportRichText = Shadow.supportRichText;
            // The shadow is the source; edits made only to the body are overwritten on the next
            // call.
            Body.text = Shadow.text;
        }

        /// <summary>
        /// Gets or sets text.
        /// </summary>
        /// <value>The text body.</value>
        public string Text
        {
            set
            {
                Body.text = value;
                Shadow.text = value;
            }
            get
            {
                return Shadow.text;
            }
        }

        /// <summary>
        /// The on awake event.
        /// </summary>
        public UnityEvent OnAwake;

        /// <summary>
        /// Awake this instance.
        /// </summary>
        void Awake()
        {
            // Runs in edit mode too, so the body is synced when the scene loads in the editor.
            OnTextPropertyChanged();
            OnAwake.Invoke();
        }
    }
}
