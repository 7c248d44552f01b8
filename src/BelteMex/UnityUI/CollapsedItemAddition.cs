using UnityEngine;
using UnityEngine.UI;
using BelteMex;

namespace BelteMex.UnityUI
{
    /// <summary>
    /// Class of collapsed item addition class.
    /// </summary>
    public class CollapsedItemAddition : MonoBehaviour
    {
        /// <summary>
        /// The target.
        /// </summary>
        public CollapseItem Target;

        /// <summary>
        /// The set mask and image value.
        /// </summary>
        public bool SetMaskAndImageValue = true;

        /// <summary>
        /// The set mask and image value on start.
        /// </summary>
        public bool SetMaskAndImageValueOnStart = true;

        /// <summary>
        /// The mask and image value on start value.
        /// </summary>
        public bool MaskAndImageValueOnStartValue = true;

        /// <summary>
        /// Awake this instance.
        /// </summary>
        void Awake ()
        {
            // Sets the mask and image of the collapse view once at load, before any animation
            // event fires.
            if (SetMaskAndImageValueOnStart)
            {
                Target.CollapseView.GetComponent<Mask>().enabled = MaskAndImageValueOnStartValue;
                Target.CollapseView.GetComponent<Image>().enabled = MaskAndImageValueOnStartValue;
            }
        }

        /// <summary>
        /// Starts the mask effect.
        /// </summary>
        public void StartMaskEffect()
        {
            // Meant for the start-of-animation event: the view must be active and masked so the
            // content is clipped while it resizes.
            Target.CollapseView.gameObject.SetActive(true);
            if (SetMaskAndImageValue)
            {
                Target.CollapseView.GetComponent<Mask>().enabled = true;
                Target.CollapseView.GetComponent<Image>().enabled = true;
            }
        }

        /// <summary>
        /// Ends the mask effect.
        /// </summary>
        public void EndMaskEffect()
        {
            // Meant for the end-of-animation event: the view is hidden only when the item ended
            // collapsed, so an opened item stays visible.
            if (Target.Collapsed)
            {
                Target.CollapseView.gameObject.SetActive(false);
                if (SetMaskAndImageValue)
                {
                    Target.CollapseView.GetComponent<Mask>().enabled = false;
                    Target.CollapseView.GetComponent<Image>().enabled = false;
                }
            }
        }
    }
}
