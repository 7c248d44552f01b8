/*
 * Animates a three-piece frame (top, stretched centre, bottom) that opens or closes along one axis
 * when ControlUI is clicked. Update watches for a left-click over ControlUI. Animate then starts
 * an iTween value tween, from 0 to 1 or from 1 to 0 depending on DropDownList.IsShowFolder, unless
 * the DropDownList reports it is animating. Each tween step calls updateUI. updateUI pins the top
 * frame at StartPosition, moves the bottom frame toward TargetPosition by the tween fraction, and
 * sizes the centre frame to fill the gap. Start draws the closed state with fraction 0.
 */
namespace BelteMex.UnityUI
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class DropDownListFrame : MonoBehaviour
    {
        public enum Axis
        {
            X,
            Y,
        }

        public CustomSetting CustomSetting;

        public GameObject UIRoot;
        public GameObject ControlUI;

        public Axis PositionAxis;
        public float TargetPosition;
        public float StartPosition;

        public Image TopFrame;
        public Image CenterFrame;
        public Image BottomFrame;

        public DropDownList DropDownList;

        private Canvas UIRootCanvas;

        public float Time = 0.5f;

        public bool IsAnimating
        {
            get;
            private set;
        }

        // Use this for initialization
        void Start()
        {
            // Without an explicit UIRoot, this object's own Canvas is used for hit testing.
            if (UIRoot == null)
            {
                UIRoot = gameObject;
            }
            UIRootCanvas = UIRoot.GetComponent<Canvas>();
            updateUI(0);
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Vector2 p = Input.mousePosition;

                if (UnityUIUtility.GetPointerOverUIObject(UIRootCanvas, p, ControlUI) == true)
                {
                    Animate();
                }
            }
        }
        
        private void Animate()
        {
            // The guard reads the DropDownList's animation flag. A click during its animation
            // starts nothing.
            if (!DropDownList.IsAnimating)
            {
                StartCoroutine(AnimateRoutine(DropDownList.IsShowFolder)); 
            }
        }

        /// <summary>
        /// collapse is true when the list is currently shown, so the tween runs from 1 back to 0.
        /// </summary>
        private IEnumerator AnimateRoutine(bool collapse)
        {
            if (collapse == false)
            {
                iTween.ValueTo(gameObject, iTween.Hash(
                    "from", 0f,
                    "to", 1f,
                    "time", Time,
                    "easetype", iTween.EaseType.easeInOutQuart,
                    "onupdate", (System.Action<float>)(OnAnimationUpdate),
                    "oncomplete", (System.Action<float>)(OnAnimationComplete)));
            }
            else
            {
                iTween.ValueTo(gameObject, iTween.Hash(
                    "from", 1f,
                    "to", 0f,
                    "time", Time,
                    "easetype", iTween.EaseType.easeInOutQuart,
                    "onupdate", (System.Action<float>)(OnAnimationUpdate),
                    "oncomplete", (System.Action<float>)(OnAnimationComplete)));
            }


            // iTween drives the animation on its own, so the coroutine only yields once and ends.
            yield return new WaitForSeconds(0);
        }

        private void OnAnimationUpdate(float val)
        {
            updateUI(val);
        }

        private void OnAnimationComplete(float val)
        {
        }

        private void updateUI(float value)
        {
            RectTransform rectTopFrame = UnityUIUtility.GetRect(TopFrame);
            RectTransform rectCenterFrame = UnityUIUtility.GetRect(CenterFrame);
            RectTransform rectBottomFrame = UnityUIUtility.GetRect(BottomFrame);

            if (PositionAxis == Axis.X)
            {
                rectTopFrame.anchoredPosition = AppUtility.ChangeX(rectTopFrame.anchoredPosition, StartPosition);

                // The gap is the travelled distance minus half of each end frame. Example: Start
                // 0, Target 200, value 1, top width 20, bottom width 30 gives w = 200 - 10 - 15 =
                // 175. The centre is placed at 0 + (10 + 87.5) = 97.5, spanning 10..185, and the
                // bottom sits at 200. Near value 0 the result is negative and is clamped to 0.
                float w = Mathf.Abs(TargetPosition - StartPosition) * value - rectTopFrame.sizeDelta.x / 2 - rectBottomFrame.sizeDelta.x / 2;
                if (w < 0)
                    w = 0;

                // Centres the middle frame between the top and bottom frames, on the side of the
                // top frame that faces the target.
                float anchoredPosition = StartPosition + (TargetPosition < StartPosition ? -1 : 1) * (rectTopFrame.sizeDelta.x / 2 + w / 2);

                rectCenterFrame.anchoredPosition = AppUtility.ChangeX(rectCenterFrame.anchoredPosition, anchoredPosition);
                rectCenterFrame.sizeDelta = AppUtility.ChangeX(rectCenterFrame.sizeDelta, w);

                // The bottom frame moves linearly from StartPosition (value 0) to TargetPosition
                // (value 1).
                rectBottomFrame.anchoredPosition = AppUtility.ChangeX(rectBottomFrame.anchoredPosition, StartPosition + (TargetPosition - StartPosition) * value);
            }
            else // Y
            {
                rectTopFrame.anchoredPosition = AppUtility.ChangeY(rectTopFrame.anchoredPosition, StartPosition);

                // Same computation as the X branch, using heights and the Y coordinate.
                float h = Mathf.Abs(TargetPosition - StartPosition) * value - rectTopFrame.sizeDelta.y / 2 - rectBottomFrame.sizeDelta.y / 2;
                if (h < 0)
                    h = 0;

                float anchoredPosition = StartPosition + (TargetPosition < StartPosition ? -1 : 1) * (rectTopFrame.sizeDelta.y / 2 + h / 2);

                rectCenterFrame.anchoredPosition = AppUtility.ChangeY(rectCenterFrame.anchoredPosition, anchoredPosition);
                rectCenterFrame.sizeDelta = AppUtility.ChangeY(rectCenterFrame.sizeDelta, h);

                rectBottomFrame.anchoredPosition = AppUtility.ChangeY(rectBottomFrame.anchoredPosition, StartPosition + (TargetPosition - StartPosition) * value);
            }
        }
    }
}
