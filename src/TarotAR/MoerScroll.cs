/*
 * Steps a horizontal ScrollRect back or forward by one item while a button is held, and shows or
 * hides the back and next buttons based on the scroll position. MouseDownAction and MouseUpAction
 * set the held flag and direction that Update reads. On each held frame, NextAction replaces the
 * running tween with a new one that starts from the current position. While the MoreScript's
 * EnterMore flag is set, Update also refreshes the buttons' visibility.
 */
using UnityEngine;
using UnityEngine.UI;
using BelteMex.Tween;

namespace TarotAR {
    public class MoerScroll : MonoBehaviour {
        /// <summary>
        /// Set by MouseDownAction and cleared by MouseUpAction; while it is true, Update calls
        /// NextAction every frame.
        /// </summary>
        public bool isDown = false;
        /// <summary>
        /// Step direction: true moves the normalized position toward 1, false moves it toward 0.
        /// </summary>
        public bool isPut = false;
        public ScrollRect SR;
        public MoreScript MS;
        public MoreButtonCenter MoreCenter;

        public GameObject NextButton, BackButton;

        TweenParameter tween;

        // Start is called before the first frame update
        void Start() {

        }

        // Update is called once per frame
        void Update() {
            if (isDown) {
                NextAction();
            }

            if (MS.EnterMore) {
                ButtonHide();
            }
        }

        public void MouseDownAction(bool OnPut) {
            isPut = OnPut;
            isDown = true;
        }

        public void MouseUpAction() {
            isDown = false;
        }

        public void NextAction() {
            int count = MoreCenter.MoreButtonList.Count;
            float startValue = SR.horizontalNormalizedPosition;
            // Each item's share of the normalized range. With 4 buttons the step is 0.25, so from
            // 0.6 the target is 0.35 going back or 0.85 going forward, and both are clamped to
            // 0..1.
            float step = 1f / count;
            float newValue = Mathf.Clamp01(SR.horizontalNormalizedPosition - step);
            if (isPut)
                newValue = Mathf.Clamp01(SR.horizontalNormalizedPosition + step);

            // Stopping the previous tween keeps two tweens from writing the position at once.
            // Because this runs every held frame, each new tween starts from wherever the last one
            // had reached.
            if (tween != null && tween.IsPlaying) {
                tween.StopTween();
            }

            Debug.Log(SR.horizontalNormalizedPosition);
            tween = TweenParameter.NewTween(this, string.Empty, 0.25f, (o, t, s) => {
                // startValue is captured before the tween starts, so the motion always begins from
                // where the scroll view was when the step was taken.
                SR.horizontalNormalizedPosition = Mathf.Lerp(startValue, newValue, t);
                SR.horizontalNormalizedPosition = Mathf.Clamp01(SR.horizontalNormalizedPosition);
            }, TweenFunctionType.easeOutSine, 0, LoopType.None, 0, 0, 1, null, null, (o) => {

            }, 1f, false, false, 0.2f).RunTween();
        }

        public void ButtonHide() {
            float cNum = SR.horizontalNormalizedPosition;
            // With three or fewer buttons, both arrows stay hidden. Otherwise back hides at 0,
            // next hides at 1, and both show in between.
            if (MoreCenter.MoreButtonList.Count > 3) {
                if (cNum <= 0) {
                    BackButton.SetActive(false);
                    NextButton.SetActive(true);
                } else if (cNum >= 1) {
                    BackButton.SetActive(true);
                    NextButton.SetActive(false);
                } else {
                    BackButton.SetActive(true);
                    NextButton.SetActive(true);
                }
            } else {
                BackButton.SetActive(false);
                NextButton.SetActive(false);
            }
        }

        /// <summary>
        /// Same rules as the overload above, but the position comes from the argument instead of
        /// the ScrollRect.
        /// </summary>
        public void ButtonHide(float Value) {
            float cNum = Value;
            if (MoreCenter.MoreButtonList.Count > 3) {
                if (cNum <= 0) {
                    BackButton.SetActive(false);
                    NextButton.SetActive(true);
                } else if (cNum >= 1) {
                    BackButton.SetActive(true);
                    NextButton.SetActive(false);
                } else {
                    BackButton.SetActive(true);
                    NextButton.SetActive(true);
                }
            } else {
                BackButton.SetActive(false);
                NextButton.SetActive(false);
            }
        }
    }
}
