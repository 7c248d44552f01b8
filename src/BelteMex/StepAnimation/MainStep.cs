/*
 * Runs one stage of a stepped sequence in three parts: a begin phase that drives entry actions, a
 * graph of pipelines joined by nodes, and an end phase that drives exit actions. StepManager runs
 * OnEnterStep as a coroutine and calls OnLeaveStep once HasNext is false; GotoNext advances one
 * named pipeline and starts the pipelines after its target node once that node's waits are met.
 * Actions flagged DoLerp are driven by a tween's update callback, and the rest are invoked with 1.
 * Through Manager.LastStep, a new step waits for the previous step's end tween before entering its
 * pipelines.
 */
using UnityEngine;
using SLua;
using BelteMex.Tween;
using BelteMex.ProgramTool;
using System.Collections;
using System.Collections.Generic;

namespace BelteMex.StepAnimation
{
    [CustomLuaClass(Inclusive = true)]
    public class MainStep : MonoBehaviour
    {
        /// <summary>
        /// Durations given to the begin and end tweens. A value of 0 or less, or an empty action
        /// set, skips that tween, so that phase's DoLerp actions are never invoked and its signal
        /// stays false.
        /// </summary>
        public float BeginTime = 0.3f;
        public float EndTime = 0.3f;

        [DoToLua]
        public string StepName;
        public StepManager Manager;
        private TweenParameter tweenBegin;
        private TweenParameter tweenEnd;

        [DoToLua]
        public StepNode StartNode;
        [DoToLua]
        public StepPipeline[] Pipelines;

        [ComponentSelect(typeof(StepStartAction))]
        public StepStartAction[] BeginActionList;
        /// <summary>
        /// Built in Awake from BeginActionList, StepOverList and the StepOutList of every other
        /// step; the HashSet keeps an action listed twice only once.
        /// </summary>
        private HashSet<StepStartAction> beginActions;

        [ComponentSelect(typeof(StepStartAction))]
        public StepStartAction[] EndActionList;

        [ComponentSelect(typeof(StepStartAction))]
        public StepStartAction[] StepOverList;
        /// <summary>
        /// Awake on each other step under the same manager adds these actions to that step's begin
        /// set, so they run on entering any step but this one.
        /// </summary>
        [ComponentSelect(typeof(StepStartAction))]
        public StepStartAction[] StepOutList;

        /// <summary>
        /// Awake only assigns this step to these actions as BeginMainStep or EndMainStep, chosen by
        /// DestroyInBegin; they join neither action set.
        /// </summary>
        [ComponentSelect(typeof(StepStartAction))]
        public StepStartAction[] DestroyList;

        private HashSet<StepStartAction> endActions;
        /// <summary>
        /// Actions that other code queues through ToRemoveBeginList and ToRemoveEndList are taken
        /// out of the sets, and their GameObjects destroyed, when the matching phase is finalised.
        /// </summary>
        private List<StepStartAction> toRemoveBegin;
        private List<StepStartAction> toRemoveEnd;

        public HashSet<StepStartAction> BeginActions { get { return beginActions; } }
        public HashSet<StepStartAction> EndActions { get { return endActions; } }
        public List<StepStartAction> ToRemoveBeginList { get { return toRemoveBegin; } }
        public List<StepStartAction> ToRemoveEndList { get { return toRemoveEnd; } }

        /// <summary>
        /// Join nodes with more than one Wait pipeline that at least one finished pipeline has
        /// reached; each stays here until its Wait pipelines are all finished.
        /// </summary>
        [SerializeField]
        private List<StepNode> m_WaitingNodes;
        [SerializeField]
        private List<StepPipeline> m_RunnigPipelines;
        /// <summary>
        /// False once no pipeline is running and no node is waiting; StepManager polls it to decide
        /// when to leave this step.
        /// </summary>
        public bool HasNext { get; private set; }

        private bool signalBegin;
        public bool SignalBegin { get { return signalBegin; } }
        /// <summary>
        /// True while the end tween runs; the next step and StepManager wait on it through
        /// Manager.LastStep.
        /// </summary>
        private bool signalEnd;
        public bool SignalEnd { get { return signalEnd; } }

        /// <summary>
        /// Tween update callback that passes the current tween value to each begin action flagged
        /// DoLerp; actions without the flag are invoked with 1 elsewhere.
        /// </summary>
        private void on_update_BeginActions(object sender, float value, RunState state)
        {
            foreach (var act in beginActions)
            {
                if ((act.Flag & StepStartAction.StartActionFlag.DoLerp) != 0)
                {
                    act.Invoke(value);
                }
            }
        }

        private void on_update_EndActions(object sender, float value, RunState state)
        {
            foreach (var act in endActions)
            {
                if ((act.Flag & StepStartAction.StartActionFlag.DoLerp) != 0)
                {
                    act.EndMainStep = this;
                    act.Invoke(value);
                }
            }
        }

        private void on_begin_final(TweenParameterBase tp)
        {
            signalBegin = false;
        }

        private void on_end_final(TweenParameterBase tp)
        {
            signalEnd = false;
        }

        /// <summary>
        /// If the start node has no outgoing pipelines, HasNext turns false at once and StepManager
        /// leaves the step on its next check.
        /// </summary>
        private void OnEnterPipeline()
        {
            m_RunnigPipelines.AddRange(StartNode.Next);

            if (m_RunnigPipelines.Count > 0)
            {
                HasNext = true;

                // Walks the start node's own list, as a pipeline that ends while entering leaves
                // the running list and appends the pipelines after it, which it enters itself.
                for (int i = 0; i < StartNode.Next.Length; i++)
                {
                    StartNode.Next[i].OnEnterStep();
                }
            }
            else
            {
                HasNext = false;
            }
        }

        /// <summary>
        /// Starts the begin tween and fires the non-lerp begin actions, then waits for both its own
        /// begin tween and the previous step's end tween. After that it finalises the previous step
        /// and its own removal queue, and only then enters the start pipelines.
        /// </summary>
        public IEnumerator OnEnterStep()
        {
            if (BeginTime > 0 && beginActions.Count > 0)
            {
                signalBegin = true;

                tweenBegin.Time = BeginTime;
                tweenBegin.OnOpdate = on_update_BeginActions;
                tweenBegin.FinalAction = on_begin_final;
                tweenBegin.Data = beginActions;

                foreach (var act in beginActions)
                {
                    act.BeginMainStep = this;
                    act.OnStart();
                }

                tweenBegin.StartTween();
            }

            // Non-lerp begin actions fire with 1 at once, whether or not a tween was started,
            // while the lerping ones keep following the tween.
            foreach (var act in beginActions)
            {
                if ((act.Flag & StepStartAction.StartActionFlag.DoLerp) == 0)
                {
                    act.BeginMainStep = this;
                    act.Invoke(1);
                }
            }

            // Because && binds tighter than ||, this waits while this step's begin tween runs, or
            // while a previous step exists and its end tween still runs.
            while (signalBegin || Manager.LastStep != null && Manager.LastStep.signalEnd)
            {
                yield return new WaitForEndOfFrame();
            }

            // The previous step's non-lerp end actions and its end removal queue are handled here,
            // after both tweens finish, or by StepManager after the last step.
            if (Manager.LastStep != null)
            {
                Manager.LastStep.ToRemoveEndActions();
            }

            Manager.LastStep = null;
            ToRemoveBeginActions();

            OnEnterPipeline();
        }

        public void ToRemoveBeginActions()
        {
            foreach (var act in toRemoveBegin)
            {
                beginActions.Remove(act);
                Destroy(act.gameObject);
            }

            toRemoveBegin.Clear();
        }

        /// <summary>
        /// Invokes every non-lerp end action with 1, then removes and destroys the queued end
        /// actions. It is called once signalEnd has cleared, by the following step or by
        /// StepManager after the last step.
        /// </summary>
        public void ToRemoveEndActions()
        {
            foreach (var act in endActions)
            {
                if ((act.Flag & StepStartAction.StartActionFlag.DoLerp) == 0)
                {
                    act.EndMainStep = this;
                    act.Invoke(1);
                }
            }

            foreach (var act in toRemoveEnd)
            {
                endActions.Remove(act);
                Destroy(act.gameObject);
            }

            toRemoveEnd.Clear();
        }

        /// <summary>
        /// Interrupts the current sub-step of every running pipeline, resets all pipelines and
        /// clears the run state. It then records itself as Manager.LastStep before starting the end
        /// tween, so that the next step's OnEnterStep waits for that tween.
        /// </summary>
        public void OnLeaveStep()
        {
            for (int i = 0; i < m_RunnigPipelines.Count; i++)
            {
                m_RunnigPipelines[i].OnInterruptStep();
            }

            for (int i = 0; i < Pipelines.Length; i++)
            {
                Pipelines[i].ResetStep();
            }

            m_RunnigPipelines.Clear();
            m_WaitingNodes.Clear();

            Manager.LastStep = this;

            if (EndTime > 0 && endActions.Count > 0)
            {
                signalEnd = true;

                tweenEnd.Time = EndTime;
                tweenEnd.OnOpdate = on_update_EndActions;
                tweenEnd.FinalAction = on_end_final;
                tweenEnd.Data = endActions;

                foreach (var act in endActions)
                {
                    act.EndMainStep = this;
                    act.OnStart();
                }

                tweenEnd.StartTween();
            }
        }

        /// <summary>
        /// Advances the first running pipeline with the given name; a name that is not running does
        /// nothing. When the pipeline runs out of sub-steps, it leaves the running list and its
        /// target node decides what starts next.
        /// </summary>
        public void GotoNext(string pipeline)
        {
            for (int i = 0; i < m_RunnigPipelines.Count; i++)
            {
                if (m_RunnigPipelines[i].Name == pipeline)
                {
                    bool hasNext = m_RunnigPipelines[i].GotoNext();

                    if (!hasNext)
                    {
                        var item = m_RunnigPipelines[i];
                        m_RunnigPipelines.RemoveAt(i);

                        //可能正在等待
                        int waitIndex = -1;

                        for (int j = 0; j < m_WaitingNodes.Count; j++)
                        {
                            if (m_WaitingNodes[j] == item.Target)
                            {
                                waitIndex = j;
                                break;
                            }
                        }

                        if (waitIndex >= 0)
                        {
                            //等待中
                            if (m_WaitingNodes[waitIndex].IsFinished)
                            {
                                var node = m_WaitingNodes[waitIndex];
                                m_WaitingNodes.RemoveAt(waitIndex);

                                m_RunnigPipelines.AddRange(node.Next);

                                for (int j = 0; j < node.Next.Length; j++)
                                {
                                    node.Next[j].OnEnterStep();
                                }
                            }
                        }
                        else
                        {
                            var node = item.Target;

                            // Take a node with Wait = [A, B]. If A finishes first, the node is
                            // parked in the waiting list. When B finishes, the node is found
                            // waiting, IsFinished sees both pipelines done, and its Next pipelines
                            // are entered. The first arrival does not check IsFinished.
                            if (node.Wait.Length > 1)
                            {
                                //等待其它Node完成
                                m_WaitingNodes.Add(node);
                            }
                            else
                            {
                                m_RunnigPipelines.AddRange(node.Next);

                                for (int j = 0; j < node.Next.Length; j++)
                                {
                                    node.Next[j].OnEnterStep();
                                }
                            }
                        }
                    }


                    if (m_WaitingNodes.Count == 0 && m_RunnigPipelines.Count == 0)
                    {
                        HasNext = false;
                    }

                    // Stops after the first match, since the running list may have changed above.
                    break;
                }
            }
        }

        /// <summary>
        /// Manager must be assigned before Awake, because this reads Manager.MainSteps. From the
        /// other steps it reads only their serialized StepOutList arrays, so the order in which
        /// their Awake runs does not matter.
        /// </summary>
        void Awake()
        {
            tweenBegin = new TweenParameter();
            tweenBegin.SetMonoBehaviour(this);

            tweenEnd = new TweenParameter();
            tweenEnd.SetMonoBehaviour(this);

            m_WaitingNodes = new List<StepNode>();
            m_RunnigPipelines = new List<StepPipeline>();

            beginActions = new HashSet<StepStartAction>();
            endActions = new HashSet<StepStartAction>();
            toRemoveBegin = new List<StepStartAction>();
            toRemoveEnd = new List<StepStartAction>();

            foreach (var act in BeginActionList)
            {
                beginActions.Add(act);
            }

            foreach (var act in StepOverList)
            {
                beginActions.Add(act);
            }

            foreach (var act in EndActionList)
            {
                endActions.Add(act);
            }

            foreach (var step in Manager.MainSteps)
            {
                if (step != this)
                {
                    foreach (var act in step.StepOutList)
                    {
                        beginActions.Add(act);
                    }
                }
            }

            foreach (var act in DestroyList)
            {
                if (act.DestroyInBegin)
                {
                    act.BeginMainStep = this;
                }
                else
                {
                    act.EndMainStep = this;
                }
            }
        }

        void Start()
        {

        }
    }

}
