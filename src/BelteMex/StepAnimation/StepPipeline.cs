/*
 * Walks an ordered list of sub-steps one at a time, leaving the current one before entering the
 * next, and reports through IsFinished once it has passed the last one.
 */
using UnityEngine;
using SLua;

namespace BelteMex.StepAnimation
{
    [CustomLuaClass(Inclusive = true)]
    public class StepPipeline : MonoBehaviour
    {
        [DoToLua]
        public string Name;
        [DoToLua]
        public StepNode Target;

        [DoToLua]
        public SubStep[] SubSteps;

        [DoToLua]
        public int StepIndex = -1;

        public void OnEnterStep()
        {
            StepIndex = 0;
            SubSteps[StepIndex].OnEnterStep();
        }

        public void OnInterruptStep()
        {
            if (StepIndex >= 0 && StepIndex < SubSteps.Length)
            {
                SubSteps[StepIndex].OnInterruptStep();
            }
        }

        /// <summary>
        /// With two sub-steps starting at index 0, the first call leaves 0, enters 1 and returns
        /// true. The next call leaves 1, reaches 2 and returns false, and later calls return false
        /// without touching any sub-step.
        /// </summary>
        public bool GotoNext()
        {
            if (StepIndex >= SubSteps.Length) return false;

            SubSteps[StepIndex].OnLeaveStep();
            StepIndex++;

            if (StepIndex == SubSteps.Length) return false;

            SubSteps[StepIndex].OnEnterStep();
            return true;
        }

        public void ResetStep()
        {
            // Going back to -1 makes IsFinished false and makes OnInterruptStep do nothing until
            // the pipeline is entered again.
            StepIndex = -1;

            for (int i = 0; i < SubSteps.Length; i++)
            {
                SubSteps[i].ResetStep();
            }
        }

        public bool IsFinished
        {
            get
            {
                return StepIndex >= SubSteps.Length;
            }
        }
    }

}
