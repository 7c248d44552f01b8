/*
 * Fades a CanvasGroup's alpha in or out along a chosen easing curve. Start sets the alpha
 * instantly from StartValue. Each assignment to On stops any running fade and starts a coroutine.
 * The coroutine steps from the current alpha toward 1 or 0 by Step once per physics step, then
 * sets the end value exactly. SwitchCoTemp holds the running coroutine so the next assignment or
 * Stop can cancel it.
 */
namespace DalroRo.Standard
{
    using BelteMex.Tween;
    using System.Collections;
    using UnityEngine;

    public class SimpleTweenColor : MonoBehaviour
    {
        public bool StartValue;

        public CanvasGroup Target;

        public TweenFunctionType TweenType;
        public float Step = 0.1f;

        private bool on;

        public bool On
        {
            get { return this.on; }
            // Stopping first means only one fade runs at a time, and a reversal mid-fade replaces
            // the old one.
            set { Stop(); SwitchCoTemp = SwitchCo(value); StartCoroutine(SwitchCoTemp); this.on = value; }
        }

        public void Stop()
        {
            if(SwitchCoTemp != null)
            {
                StopCoroutine(SwitchCoTemp);
                SwitchCoTemp = null;
            }
        }

        private IEnumerator SwitchCoTemp;

        private IEnumerator SwitchCo(bool value)
        {
            TweenDelegate func = TweenFunction.GetEasingFunction(TweenType);

            if (value == true)
            {
                // t starts from the current alpha, so an interrupted fade continues from where it
                // is. From alpha 0.35 with Step 0.1, t runs 0.35, 0.45, … 0.95, and then the alpha
                // is set to 1.
                for (float t = Target.alpha; t < 1f; t += Step)
                {
                    Target.alpha = func.Invoke(0f, 1f, t);
                    // Each step waits for a fixed update, so the fade's speed follows the physics
                    // timestep rather than the frame rate.
                    yield return new WaitForFixedUpdate();
                }
                Target.alpha = 1f;
            }
            else
            {
                for (float t = Target.alpha; t > 0f; t -= Step)
                {
                    Target.alpha = func.Invoke(0f, 1f, t);
                    yield return new WaitForFixedUpdate();
                }
                Target.alpha = 0f;
            }



            // Cleared on finishing, so Stop has nothing left to cancel.
            SwitchCoTemp = null;

        }

	// Use this for initialization
	void Start ()
    {
        on = StartValue;
            if (on)
            {
                Target.alpha = 1f;
            }
            else
            {
                Target.alpha = 0f;
            }
    }
	
	// Update is called once per frame
	void Update ()
    {
	
    }
}
}
