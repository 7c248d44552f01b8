using System;
using System.Collections;
using UnityEngine;
using BelteMex.Tween;

namespace BelteMex.UI
{
    /// <summary>
    /// A window that pops up by scaling its Target from nothing to ShowScale over Time seconds, and
    /// hides by scaling back. At the start of each animation OnStartInfo is called as
    /// Action&lt;bool onShow, Vector3 targetScale&gt;, after each step OnUpdateInfo as Action, and at
    /// the end OnCompleteInfo as Action&lt;bool onShow&gt;. The delegates are made when an animation
    /// starts, so another component may fill them in its Awake.
    /// </summary>
    public class WindowPopup : MonoBehaviour
    {
        public RectTransform Target;
        public Vector3 ShowScale = Vector3.one;
        public float Time = 0.3f;
        public DelegateInformation OnStartInfo;
        public DelegateInformation OnUpdateInfo;
        public DelegateInformation OnCompleteInfo;

        /// <summary>
        /// True from the start of a show until the start of the next hide.
        /// </summary>
        public bool State { get; private set; }

        IEnumerator running;

        public void Show()
        {
            Play(true);
        }

        public void Hide()
        {
            Play(false);
        }

        void Play(bool show)
        {
            if (running != null)
                StopCoroutine(running);
            State = show;
            Vector3 from = Target.localScale;
            Vector3 to = show ? ShowScale : Vector3.zero;
            Action<bool, Vector3> onStart = OnStartInfo.DelegateMethod<Action<bool, Vector3>>();
            Action onUpdate = OnUpdateInfo.DelegateMethod<Action>();
            Action<bool> onComplete = OnCompleteInfo.DelegateMethod<Action<bool>>();
            if (onStart != null)
                onStart(show, to);
            running = TweenFunction.Run(this, 0f, 1f, Time, TweenFunction.easeInOutQuad, (sender, t, state) =>
            {
                Target.localScale = Vector3.LerpUnclamped(from, to, t);
                if (onUpdate != null)
                    onUpdate();
                if (state == RunState.End)
                {
                    running = null;
                    if (onComplete != null)
                        onComplete(show);
                }
            });
            StartCoroutine(running);
        }
    }
}
