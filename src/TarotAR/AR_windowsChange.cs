/*
 * Slides a panel. WindowsEffects first closes any open windows in otherObj. It then tweens MovObj
 * from its current spot to MovRange[0] to open or MovRange[1] to close. Op flips as soon as
 * WindowsEffects runs, and OpenEvent or CloseEvent fires when the tween ends. CloseWindows sets
 * the closed state at once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using BelteMex.Tween;

namespace TarotAR
{
    public class AR_windowsChange : MonoBehaviour
    {
        public Transform MovObj;

        public Vector3[] MovRange;


        public bool Op = false;
        public AR_windowsChange[] otherObj;

        public Image BtnImage;
        public Image UseImage;
        public UnityEvent OpenEvent;
        public UnityEvent CloseEvent;

        public Transform Scroll_Text;

        private TweenParameter tween = null; 


        // Use this for initialization
        void Start()
        {
            Op = false;

            // Starts closed at MovRange[1], so MovRange needs at least two entries.
            MovObj.localPosition = MovRange[1];
            

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void WindowsEffects()
        {
            for (int i = 0; i < otherObj.Length; i++)
            {
                if (otherObj[i].Op == true)
                    otherObj[i].CloseWindows();
            }
            // Capturing the current position lets a reversal start mid-slide without a jump.
            Vector3 tempV3 = MovObj.localPosition;
            tween = TweenParameter.NewTween(this, string.Empty, 0.5f, (object o, float t, RunState s) =>
            {
                // Reads Op each time the callback runs, not the value Op had at the click.
                if (Op)
                {
                    MovObj.localPosition = Vector3.Lerp(
                        tempV3,
                        MovRange[0],
                       t
                       );
                }
                else
                {
                    MovObj.localPosition = Vector3.Lerp(
                        tempV3,
                        MovRange[1],
                        t
                        );
                }
            }, TweenFunctionType.easeOutSine,
                0, LoopType.None, 0, 0, 1, null, null,
            o => {
                // Runs when the tween ends, after Op has flipped. A click that closed the window
                // raises CloseEvent, and one that opened it raises OpenEvent.
                if (!Op)
                {
                    CloseEvent.Invoke();
                }
                else
                    OpenEvent.Invoke();
            },
            1f, false, false, 0.2f).RunTween();

            // Judged by Op before the flip, UseImage is shown while the window opens and hidden
            // while it closes.
            if (Op)
                UseImage.enabled = false;
            else
                UseImage.enabled = true;

            Op = !Op;
        }

        public void CloseWindows()
        {

            // Unlike WindowsEffects, this changes the state, CloseEvent and UseImage at once; the
            // tween only slides the panel back.
            Op = false;
            CloseEvent.Invoke();
            UseImage.enabled = false;

            Vector3 tempV3 = MovObj.localPosition;
            tween = TweenParameter.NewTween(this, string.Empty, 0.5f, (object o, float t, RunState s) =>
            {
                MovObj.localPosition = Vector3.Lerp(
                    tempV3,
                    MovRange[1],
                    t
                    );
                    
            }, TweenFunctionType.easeOutSine,
                0, LoopType.None, 0, 0, 1, null, null,
            o => {
               
            },
            1f, false, false, 0.2f).RunTween();
        }

        public void TextReset()
        {
            // Moves Scroll_Text back to its parent's origin.
            Scroll_Text.localPosition = Vector3.zero;
        }
    }
}
