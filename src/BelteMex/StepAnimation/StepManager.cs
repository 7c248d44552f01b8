/*
 * Plays the MainSteps in order. Start calls Begin, which enters step 0; RunningCoFunc then waits
 * until the current step's HasNext is false, leaves it and enters the next, until it finalises the
 * last step's end phase and sets Finished. Goto jumps to any step the same way, waiting while
 * Locked. The Next overloads forward a pipeline name to the current step, some only on the second
 * of two ordered calls. While isAnimating is set, Begin and Goto are ignored.
 */
using UnityEngine;
using System.Collections;
using SLua;
using BelteMex.Operation;

namespace BelteMex.StepAnimation
{
    [CustomLuaClass(Inclusive = true)]
    public class StepManager : MonoBehaviour
    {
        [DoToLua]
        public MainStep[] MainSteps;
        /// <summary>
        /// While true, a pending jump waits before leaving the current step.
        /// </summary>
        [SerializeField]
        private bool mLocked;
        [DoToLua]
        public MainStep LastStep;

        /// <summary>
        /// Set after the last step. Once it is set, RunningCoFunc exits at once, so steps entered
        /// later are not advanced automatically until DoReset clears it.
        /// </summary>
        [DoToLua]
        public bool Finished { get; private set; }

        [DoToLua]
        public bool Locked
        {
            get { return mLocked; }
            set { mLocked = value; }
        }

        /// <summary>
        /// Stays at -1 until a step is entered; Next(string) indexes MainSteps with it, so it needs
        /// a step to have been entered first.
        /// </summary>
        [DoToLua]
        public int StepIndex = -1;

        public SubStep[] TempStep;

        private bool isAnimating;

        private IEnumerator co_Goto;
        private IEnumerator co_Run;

        private int next_id;
        private int next_id_param;

        [DoToLua]
        public SubStep GetTempStep(int index)
        {
            return TempStep[index];
        }

        [DoToLua]
        public void SetTempStep(int index, SubStep value)
        {
            TempStep[index] = value;
        }

        [DoToLua]
        public void DoReset()
        {
            Finished = false;
        }

        public IEnumerator GotoCoFunc(int index)
        {
            while (mLocked)
            {
                yield return new WaitForEndOfFrame();
            }

            if (StepIndex >= 0 && StepIndex < MainSteps.Length)
            {
                MainSteps[StepIndex].OnLeaveStep();
            }

            StepIndex = index;

            // Runs the step's coroutine inline instead of starting it separately, so stopping
            // co_Goto also stops the step's entry.
            var co = MainSteps[StepIndex].OnEnterStep();

            while (co.MoveNext())
            {
                yield return co.Current;
            }

            isAnimating = false;

            co_Goto = null;

            // Restarts the auto-advance loop from the step just entered.
            if (co_Run != null)
            {
                StopCoroutine(co_Run);
                co_Run = null;
            }

            co_Run = RunningCoFunc();
            StartCoroutine(co_Run);
        }

        public IEnumerator EndCoFunc()
        {
            yield break;
        }

        private IEnumerator RunningCoFunc()
        {
            if (Finished)
            {
                co_Run = null;
                yield break;
            }

            while (true)
            {
                // Polls once per frame until the step has no running pipelines and no waiting
                // nodes.
                while (MainSteps[StepIndex].HasNext)
                {
                    yield return new WaitForEndOfFrame();
                }

                // Set before leaving, so Begin and Goto are ignored until the next step has been
                // entered.
                isAnimating = true;
                MainSteps[StepIndex].OnLeaveStep();
                StepIndex++;

                if (StepIndex == MainSteps.Length)
                {
                    // After the last step, no next step exists to finalise the end phase, so this
                    // loop waits for the end tween and finalises it itself.
                    while (LastStep != null && LastStep.SignalEnd)
                    {
                        yield return new WaitForEndOfFrame();
                    }

                    if (LastStep != null)
                    {
                        LastStep.ToRemoveEndActions();
                    }

                    LastStep = null;

                    Finished = true;

                    var co = EndCoFunc();

                    while (co.MoveNext())
                    {
                        yield return co.Current;
                    }

                    break;
                }
                else
                {
                    var co = MainSteps[StepIndex].OnEnterStep();

                    while (co.MoveNext())
                    {
                        yield return co.Current;
                    }

                    isAnimating = false;
                }
            }

            isAnimating = false;
            co_Run = null;
        }

        public void Begin()
        {
            if (!isAnimating)
            {
                if (co_Run != null)
                {
                    StopCoroutine(co_Run);
                    co_Run = null;
                }

                if (co_Goto != null)
                {
                    StopCoroutine(co_Goto);
                    co_Goto = null;
                }

                co_Goto = GotoCoFunc(0);
                isAnimating = true;
                StartCoroutine(co_Goto);
            }
        }

        [DoToLua]
        public void Next(string pipeline)
        {
            MainSteps[StepIndex].GotoNext(pipeline);
        }

        /// <summary>
        /// Advances only on the second call of an ordered pair: Next0 moves next_id from 0 to 1,
        /// then Next1 moves it to 2, advances the pipeline and resets next_id to 0. Calling Next1
        /// first does nothing.
        /// </summary>
        public void Next0(string pipeline)
        {
            if (next_id == 0) next_id++;

            if (next_id == 2)
            {
                next_id = 0;
                Next(pipeline);
            }
        }

        public void Next1(string pipeline)
        {
            if (next_id == 1) next_id++;

            if (next_id == 2)
            {
                next_id = 0;
                Next(pipeline);
            }
        }

        public void SetNextID(int id)
        {
            next_id_param = id;
        }

        /// <summary>
        /// Advances the pipeline of the SubStep held in the item's Data, or of the dock space's
        /// SubStep when RouteBySpace is set and the item sits in a space.
        /// </summary>
        public void Next(DockItemBase obj)
        {
            var step = obj.Data as SubStep;

            if (step.RouteBySpace && obj.CurrentDockSpace != null)
            {
                step = obj.CurrentDockSpace.Data as SubStep;
            }

            Next(step.Pipeline.Name);
        }

        /// <summary>
        /// General form of Next0/Next1: for example, Next(0, "A") followed by Next(1, "A") advances
        /// pipeline A, and an id that does not equal next_id is ignored.
        /// </summary>
        public void Next(int id, string pipeline)
        {
            if (next_id == id) next_id++;

            if (next_id == 2)
            {
                next_id = 0;
                Next(pipeline);
            }
        }

        /// <summary>
        /// Ignored while a transition runs or when index is outside MainSteps.
        /// </summary>
        [DoToLua]
        public void Goto(int index)
        {
            if (!isAnimating && index >= 0 && index < MainSteps.Length)
            {
                if (co_Run != null)
                {
                    StopCoroutine(co_Run);
                    co_Run = null;
                }

                if (co_Goto != null)
                {
                    StopCoroutine(co_Goto);
                    co_Goto = null;
                }

                co_Goto = GotoCoFunc(index);
                isAnimating = true;
                StartCoroutine(co_Goto);
            }
        }

        void Start()
        {
            Begin();
        }
    }

}
