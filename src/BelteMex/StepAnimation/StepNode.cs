/*
 * Joins pipelines in a step graph: Next lists the pipelines started after this node, and Wait
 * lists those that must all finish first.
 */
using UnityEngine;
using SLua;

namespace BelteMex.StepAnimation
{
    [CustomLuaClass(Inclusive = true)]
    public class StepNode : MonoBehaviour
    {
        [DoToLua]
        public StepPipeline[] Next;
        [DoToLua]
        public StepPipeline[] Wait;

        [DoToLua]
        public bool IsFinished
        {
            // An empty Wait array counts as finished.
            get
            {
                for (int i = 0; i < Wait.Length; i++)
                {
                    if (!Wait[i].IsFinished)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }

}
