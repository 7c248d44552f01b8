/*
 * Opens or closes a RectTransform by easing its scale on one axis between 0 and 1, kept in step
 * with a ButtonSwitch. Switch flips the state only when no animation is running, and pushes the
 * new state to the button. ButtonValue follows the button's state, cancelling any running
 * animation. Both run SwicthCo, which eases t from 0.1 to 1 in 0.1 steps, one per fixed update.
 */
namespace DalroRo.Standard
{
    using BelteMex.Tween;
    using BelteMex.UnityUI;
    using SLua;
    using System.Collections;
    using UnityEngine;

    [CustomLuaClass]
    public class SimpleUIScale : MonoBehaviour
    {
        public RectTransform TargetUI;
        public TweenFunctionType TweenType;
        public ButtonSwitch Button;

        public bool Vertical = true;

        public bool StartValue;

        private bool bON;

        public bool On
        {
            get { return bON; }
        }

        private bool isAnimation;
        public void Switch()
        {
            if (!isAnimation)
            {
                isAnimation = true;

                // The new state is pushed to Button below. ButtonValue then finds both states
                // equal and does nothing.
                bON = !bON;

                ico = SwicthCo(bON);
                StartCoroutine(ico);

                Button.On = bON;
            }
        }

        public void ButtonValue()
        {
            // Reacts only when the button and the component disagree, and restarts the animation
            // from its beginning.
            if (Button.On != bON)
            {
                if (ico != null)
                {
                    StopCoroutine(ico);
                }
                
                isAnimation = true;

                bON = Button.On;

                ico = SwicthCo(bON);
                StartCoroutine(ico);
            }
        }

        private IEnumerator ico;

        private IEnumerator SwicthCo(bool on)
        {
            TweenDelegate func = TweenFunction.GetEasingFunction(TweenType);

            // Ten steps, from 0.1 to 1. Float accumulation can overshoot, so t is clamped to
            // exactly 1. Opening ends at scale 1 and closing at 0. When Vertical is true, the x
            // scale changes.
            for (float t = 0.1f; ; t += 0.1f)
            {
                if (t > 1f)
                    t = 1f;

                float tt = func.Invoke(0f, 1f, t);

                if(Vertical)
                    TargetUI.localScale = new Vector3(on == true ? tt : 1f - tt, 1f, 1f);
                else
                    TargetUI.localScale = new Vector3(1f, on == true ? tt : 1f - tt, 1f);
                yield return new WaitForFixedUpdate();

                // After clamping, t equals 1 exactly, so the loop ends once the final scale has
                // been drawn.
                if (t == 1f)
                    break;
            }

            isAnimation = false;
            ico = null;
        }

        void Start()
        {
            // Only the state is set here; the target's scale is left as placed in the scene.
            bON = StartValue;
        }
    }
}
