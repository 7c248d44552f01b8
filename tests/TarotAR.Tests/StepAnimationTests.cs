// The step sequencer: main steps with their start and end actions, parallel pipelines joining at nodes, and
// the animation, signal and drag-and-drop sub-steps, built inactive as a scene holds them and then woken; the
// animation helpers and CommandAnimationBehaviour on the legacy Animation with clip curves and events.
using System.Collections.Generic;
using BelteMex.Operation;
using BelteMex.StepAnimation;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Flag = BelteMex.StepAnimation.StepStartAction.StartActionFlag;
using Kind = BelteMex.StepAnimation.StepStartAction.ActionType;

namespace TarotAR.Tests
{
    public class StepAnimationTests
    {
        readonly GameObject root = new GameObject("steps");
        readonly StepManager manager;

        public StepAnimationTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
            root = new GameObject("steps");
            root.SetActive(false);
            manager = Add<StepManager>("manager");
        }

        T Add<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(root.transform, false);
            return go.AddComponent<T>();
        }

        SubStep Sub(SubStep.StepType type, System.Action<SubStep> more = null)
        {
            var sub = Add<SubStep>("sub");
            sub.Type = type;
            sub.Manager = manager;
            more?.Invoke(sub);
            return sub;
        }

        StepPipeline Pipe(string name, StepNode target, params SubStep[] subs)
        {
            var pipe = Add<StepPipeline>(name);
            pipe.Name = name;
            pipe.Target = target;
            pipe.SubSteps = subs;
            foreach (var s in subs) s.Pipeline = pipe;
            return pipe;
        }

        StepNode Node(StepPipeline[] wait, params StepPipeline[] next)
        {
            var node = Add<StepNode>("node");
            node.Wait = wait;
            node.Next = next;
            return node;
        }

        /// <summary>A main step whose start node runs these pipelines.</summary>
        MainStep Step(string name, params StepPipeline[] pipes)
        {
            var step = Add<MainStep>(name);
            step.StepName = name;
            step.Manager = manager;
            step.StartNode = Node(new StepPipeline[0], pipes);
            step.Pipelines = pipes;
            return step;
        }

        /// <summary>A main step of one pipeline of one signal sub-step.</summary>
        MainStep SignalStep(string name, out SubStep signal)
        {
            var end = Node(new StepPipeline[0]);
            signal = Sub(SubStep.StepType.Signal);
            return Step(name, Pipe(name, end, signal));
        }

        StepStartAction Action(Kind kind, Transform target, Flag flag = Flag.DoLerp)
        {
            var act = Add<StepStartAction>(kind.ToString());
            act.Type = kind;
            act.Flag = flag;
            act.TargetTransform = target;
            return act;
        }

        void Wake(params MainStep[] steps)
        {
            manager.MainSteps = steps;
            root.SetActive(true);
            PlayerLoop.Step();
        }

        [Fact]
        public void MainStepsPlayInOrderWithTheirStartAndEndActions()
        {
            var cube = new GameObject("cube").transform;
            var step0 = SignalStep("first", out var signal0);
            var step1 = SignalStep("second", out var signal1);
            var move = Action(Kind.Position, cube);
            move.Position = new Vector3(2, 0, 0);
            var turn = Action(Kind.EulerAngles, cube, 0);
            turn.EulerAngles = new Vector3(0, 90, 0);
            step0.BeginActionList = new[] { move, turn };
            var hide = Action(Kind.Scale, cube);
            hide.Scale = Vector3.zero;
            step0.EndActionList = new[] { hide };
            var actor = ClickScriptsTests.Actor("actor", "pose");
            var effect = actor.gameObject.AddComponent<AnimationEffect>();
            var pose = Action(Kind.Animation, null, 0);
            (pose.Anime, pose.AnimeClip, pose.AnimeTime) = (actor, "pose", 0.5f);
            step1.BeginActionList = new[] { pose };
            var marker = new GameObject("marker");
            var drop = Action(Kind.Position, marker.transform);
            drop.DestroyIt = true;
            step1.EndActionList = new[] { drop };
            Wake(step0, step1);

            PlayerLoop.RunFor(0.15f);
            Assert.InRange(cube.localPosition.x, 0.5f, 1.5f);
            Assert.Equal(90f, cube.localEulerAngles.y, 3);
            PlayerLoop.RunFor(0.3f);
            Assert.Equal(new Vector3(2, 0, 0), cube.localPosition);
            Assert.True(signal0.SignalFlag);

            signal0.SendSignal();
            PlayerLoop.RunFor(0.15f);
            Assert.Equal(1, manager.StepIndex);
            Assert.InRange(cube.localScale.x, 0.2f, 0.8f);
            Assert.False(signal1.SignalFlag);
            PlayerLoop.RunFor(0.3f);
            Assert.Equal(Vector3.zero, cube.localScale);
            Assert.True(signal1.SignalFlag);
            Assert.Equal((0.5f, 0f, 0.5f), (actor["pose"].normalizedTime, actor["pose"].speed, effect.Time));

            signal1.SendSignal();
            PlayerLoop.RunFor(0.5f);
            Assert.True(manager.Finished);
            Assert.True(marker == null && drop == null);
        }

        [Fact]
        public void GotoJumpsBetweenStepsAndAFinishedSequenceRunsAgainOnlyAfterDoReset()
        {
            var step0 = SignalStep("a", out var a);
            var step1 = SignalStep("b", out var b);
            var step2 = SignalStep("c", out var c);
            Wake(step0, step1, step2);
            manager.Goto(2);
            Assert.Equal((2, false, true), (manager.StepIndex, a.SignalFlag, c.SignalFlag));
            PlayerLoop.Step();
            manager.Goto(1);
            Assert.Equal((1, false, true), (manager.StepIndex, c.SignalFlag, b.SignalFlag));
            b.SendSignal();
            PlayerLoop.RunFor(0.1f);
            Assert.Equal(2, manager.StepIndex);
            c.SendSignal();
            PlayerLoop.RunFor(0.1f);
            Assert.True(manager.Finished);

            manager.Goto(0);
            a.SendSignal();
            PlayerLoop.RunFor(0.1f);
            Assert.Equal(0, manager.StepIndex);
            manager.DoReset();
            manager.Goto(0);
            a.SendSignal();
            PlayerLoop.RunFor(0.1f);
            Assert.Equal(1, manager.StepIndex);
        }

        [Fact]
        public void PipelinesRunSideBySideAndJoinAtTheirNode()
        {
            SubStep a1 = Sub(SubStep.StepType.Signal), a2 = Sub(SubStep.StepType.Signal);
            SubStep b = Sub(SubStep.StepType.Signal), c = Sub(SubStep.StepType.Signal);
            var join = Add<StepNode>("join");
            var pc = Pipe("C", Node(new StepPipeline[0]), c);
            StepPipeline pa = Pipe("A", join, a1, a2), pb = Pipe("B", join, b);
            (join.Wait, join.Next) = (new[] { pa, pb }, new[] { pc });
            var step = Step("joined", pa, pb);
            step.Pipelines = new[] { pa, pb, pc };
            Wake(step, SignalStep("after", out _));
            Assert.True(a1.SignalFlag && b.SignalFlag);

            b.SendSignal();
            PlayerLoop.RunFor(0.1f);
            Assert.Equal((0, -1), (pa.StepIndex, pc.StepIndex));
            manager.Next1("A");
            manager.Next0("A");
            Assert.Equal(0, pa.StepIndex);
            manager.Next1("A");
            Assert.True(a2.SignalFlag);
            a2.SendSignal();
            PlayerLoop.RunFor(0.1f);
            Assert.True(c.SignalFlag);
            c.SendSignal();
            PlayerLoop.RunFor(0.1f);
            Assert.Equal(1, manager.StepIndex);
        }
    }
}
