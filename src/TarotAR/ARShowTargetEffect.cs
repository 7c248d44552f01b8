/*
 * Shows or hides an AR target's content by scaling this object to one or zero and toggling its
 * first child. It drives the OnCloseUI transition to match, then raises ShowEffectEnd or
 * HideEffectEnd.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TarotAR
{
    public class ARShowTargetEffect : MonoBehaviour
    {

        public Vector3[] Scale_Rang;

        public UITransitions OnCloseUI;

        public UnityEvent ShowEffectEnd;
        public UnityEvent HideEffectEnd;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void ShowEffect() {
			if (this.transform.childCount != 0)
                this.transform.GetChild(0).gameObject.SetActive(true);            

            transform.localScale = Vector3.one;
            // Unlocks the buttons before the transition runs; hiding locks them only after the
            // transition starts.
            OnCloseUI.Op = false;
            OnCloseUI.ButtonLock = false;
            OnCloseUI.UIEnetrEffects();

            ShowEffectEnd.Invoke();
        }


        public void HideEffect() {
            transform.localScale = Vector3.zero;

			if (this.transform.childCount != 0)
                this.transform.GetChild(0).gameObject.SetActive(false);  

            OnCloseUI.Op = true;
            OnCloseUI.UIEnetrEffects();
            OnCloseUI.ButtonLock = true;
            HideEffectEnd.Invoke();



        }


    }
}
