// The step sequencer: main steps with their start and end actions, parallel pipelines joining at nodes, and
// the animation, signal and drag-and-drop sub-steps, built inactive as a scene holds them and then woken; the
// animation helpers and CommandAnimationBehaviour on the legacy Animation with clip curves and events.
using System.Collections.Generic;
using BelteMex.Operation;
using BelteMex.ProgramTool;
using BelteMex.PropertyDrawerLib;
using BelteMex.StepAnimation;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Flag = BelteMex.StepAnimation.StepStartAction.StartActionFlag;
using Kind = BelteMex.StepAnimation.StepStartAction.ActionType;

namespace TarotAR.Tests
{
    /// <summary>
    /// Each test builds its steps with the helpers below under one inactive root, wires them
    /// together, then wakes them all at once with Wake.
    /// </summary>
    public class StepAnimationTests
    {
        /// <summary>
        /// Parent of every step object. It is kept inactive until Wake so no component starts
        /// before all its references are set.
        /// </summary>
        readonly GameObject root;
        readonly StepManager manager;

        public StepAnimationTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
            root = new GameObject("steps");
            root.SetActive(false);
            // The manager is under root too, so it wakes together with the steps it drives.
            manager = Add<StepManager>("manager");
        }

        T Add<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            // worldPositionStays false keeps each child's local transform as created.
            go.transform.SetParent(root.transform, false);
            return go.AddComponent<T>();
        }

        SubStep Sub(SubStep.StepType type, System.Action<SubStep> more = null)
        {
            var sub = Add<SubStep>("sub");
            sub.Type = type;
            sub.Manager = manager;
            // more runs before Wake, so any settings it makes are in place when the sub-step
            // starts.
            more?.Invoke(sub);
            return sub;
        }

        StepPipeline Pipe(string name, StepNode target, params SubStep[] subs)
        {
            var pipe = Add<StepPipeline>(name);
            pipe.Name = name;
            pipe.Target = target;
            pipe.SubSteps = subs;
            // Each sub-step is pointed back at its pipeline. Target is the node reached when the
            // pipeline runs out of sub-steps.
            foreach (var s in subs) s.Pipeline = pipe;
            return pipe;
        }

        StepNode Node(StepPipeline[] wait, params StepPipeline[] next)
        {
            var node = Add<StepNode>("node");
            // Wait lists the pipelines that must all end before the node starts its Next
            // pipelines. An empty Wait with no Next is a plain end point.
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
            // The start node waits on nothing, so its pipelines start with the step. Pipelines
            // lists those the step owns, and callers widen it when a node starts others.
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

        /// <summary>
        /// Flag defaults to DoLerp, which eases the value in. Tests pass 0 to set the value at
        /// once.
        /// </summary>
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
            // MainSteps is set before root is activated. One step then lets every woken component
            // run its start-up and lets the first main step begin.
            root.SetActive(true);
            PlayerLoop.Step();
        }

        [Fact]
        public void MainStepsPlayInOrderWithTheirStartAndEndActions()
        {
            var cube = new GameObject("cube").transform;
            var step0 = SignalStep("first", out var signal0);
            var step1 = SignalStep("second", out var signal1);
            // The move lerps x toward 2 while the turn, with no flags, reaches 90 at once. At 0.15
            // s x is only partway, and at 0.45 s it is 2.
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
            // The animation action, with no lerp, puts pose at half its length and freezes it:
            // normalized time 0.5, speed 0, and the AnimationEffect's Time 0.5 to match.
            var pose = Action(Kind.Animation, null, 0);
            (pose.Anime, pose.AnimeClip, pose.AnimeTime) = (actor, "pose", 0.5f);
            step1.BeginActionList = new[] { pose };
            var marker = new GameObject("marker");
            var drop = Action(Kind.Position, marker.transform);
            // DestroyIt makes the action remove its target and itself when it runs. The last
            // assertion checks both through Unity's null for destroyed objects.
            drop.DestroyIt = true;
            step1.EndActionList = new[] { drop };
            Wake(step0, step1);

            PlayerLoop.RunFor(0.15f);
            Assert.InRange(cube.localPosition.x, 0.5f, 1.5f);
            Assert.Equal(90f, cube.localEulerAngles.y, 3);
            PlayerLoop.RunFor(0.3f);
            Assert.Equal(new Vector3(2, 0, 0), cube.localPosition);
            // SignalFlag shows that the step's signal sub-step is waiting.
            Assert.True(signal0.SignalFlag);

            // The signal ends step 0, and the manager moves to index 1 while step 0's end action
            // shrinks the cube. Step 1's signal is not yet waiting at 0.15 s and is waiting at
            // 0.45 s, by when the shrink has finished.
            signal0.SendSignal();
            PlayerLoop.RunFor(0.15f);
            Assert.Equal(1, manager.StepIndex);
            Assert.InRange(cube.localScale.x, 0.2f, 0.8f);
            Assert.False(signal1.SignalFlag);
            PlayerLoop.RunFor(0.3f);
            Assert.Equal(Vector3.zero, cube.localScale);
            Assert.True(signal1.SignalFlag);
            Assert.Equal((0.5f, 0f, 0.5f), (actor["pose"].normalizedTime, actor["pose"].speed, effect.Time));

            // The last signal runs step 1's end action and finishes the sequence.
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
            // Goto ends the wait of the step it leaves and starts that of the step it reaches: a
            // is no longer waiting and c is. Going back to 1 the same way stops c and starts b.
            manager.Goto(2);
            Assert.Equal((2, false, true), (manager.StepIndex, a.SignalFlag, c.SignalFlag));
            PlayerLoop.Step();
            manager.Goto(1);
            Assert.Equal((1, false, true), (manager.StepIndex, c.SignalFlag, b.SignalFlag));
            b.SendSignal();
            // From step 1, b's signal moves on to step 2 in order, and c's signal then finishes
            // the sequence.
            PlayerLoop.RunFor(0.1f);
            Assert.Equal(2, manager.StepIndex);
            c.SendSignal();
            PlayerLoop.RunFor(0.1f);
            Assert.True(manager.Finished);

            // Once the sequence has finished, Goto and a signal leave the manager on step 0.
            // DoReset clears the finished state, after which a's signal moves it to step 1 again.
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
            // A and B both end at join, which waits on both before starting C. C ends at a bare
            // node.
            StepPipeline pa = Pipe("A", join, a1, a2), pb = Pipe("B", join, b);
            (join.Wait, join.Next) = (new[] { pa, pb }, new[] { pc });
            var step = Step("joined", pa, pb);
            // Pipelines is widened to include C, which only the join starts.
            step.Pipelines = new[] { pa, pb, pc };
            Wake(step, SignalStep("after", out _));
            // Both starting pipelines are entered together, so their first sub-steps wait at once.
            Assert.True(a1.SignalFlag && b.SignalFlag);

            b.SendSignal();
            PlayerLoop.RunFor(0.1f);
            // B has ended but A has not, so the join holds C back and C's index stays -1.
            Assert.Equal((0, -1), (pa.StepIndex, pc.StepIndex));
            // Next1 followed by Next0 leaves A on its first sub-step. Another Next1 then moves it
            // to a2.
            manager.Next1("A");
            manager.Next0("A");
            Assert.Equal(0, pa.StepIndex);
            manager.Next1("A");
            Assert.True(a2.SignalFlag);
            a2.SendSignal();
            // When a2's signal ends A, the join has both its pipelines and starts C. C's end
            // finishes the step, and the manager moves to step 1.
            PlayerLoop.RunFor(0.1f);
            Assert.True(c.SignalFlag);
            c.SendSignal();
            PlayerLoop.RunFor(0.1f);
            Assert.Equal(1, manager.StepIndex);
        }

        [Fact]
        public void AnEndActionThatLerpsKeepsTheStepItBeginsIn()
        {
            var cube = new GameObject("cube").transform;
            var step0 = SignalStep("first", out var signal0);
            var step1 = SignalStep("second", out _);
            var slide = Action(Kind.Position, cube);
            slide.Position = new Vector3(1, 0, 0);
            // The same action object serves as step 0's end action and step 1's begin action.
            // After the switch it records each step in its own role.
            step0.EndActionList = new[] { slide };
            step1.BeginActionList = new[] { slide };
            Wake(step0, step1);
            signal0.SendSignal();
            PlayerLoop.RunFor(0.5f);
            Assert.Equal((1, step1, step0), (manager.StepIndex, slide.BeginMainStep, slide.EndMainStep));
        }

        [Fact]
        public void AStartPipelineThatEndsWhileEnteringLetsTheOthersEnterOnce()
        {
            int entered = 0;
            // c counts its OnEnter calls, which the assertion expects to be exactly one.
            var c = Sub(SubStep.StepType.Signal, s => s.Actions.OnEnter.AddListener(() => entered++));
            var pc = Pipe("C", Node(new StepPipeline[0]), c);
            // A's only sub-step is of type Lua and calls Next on A while it is being entered. A
            // therefore ends during the step's entry, and its node starts C.
            var pa = Pipe("A", Node(new StepPipeline[0], pc), Sub(SubStep.StepType.Lua, s => s.Actions.OnEnter.AddListener(() => manager.Next("A"))));
            var b = Sub(SubStep.StepType.Signal);
            var step = Step("quick", pa, Pipe("B", Node(new StepPipeline[0]), b));
            step.Pipelines = new[] { pa, b.Pipeline, pc };
            // B is still entered alongside and waits on its signal, and C is entered once even
            // though it starts in the middle of the entry.
            Wake(step, SignalStep("after", out _));
            Assert.Equal((true, 1), (b.SignalFlag, entered));
        }

        [Fact]
        public void AnInterruptedSignalWaitEndsOnceAndDoesNotAdvance()
        {
            var step0 = SignalStep("a", out var a);
            var step1 = SignalStep("b", out var b);
            int ends = 0;
            // ends counts how often a's signal wait ends.
            a.OnEndWaitSignal.AddListener(() => ends++);
            Wake(step0, step1);
            // Leaving step 0 by Goto ends a's wait exactly once.
            manager.Goto(1);
            Assert.Equal(1, ends);
            // Interrupting b's wait does not count as its signal: after 0.1 s the manager is still
            // on step 1 and not finished.
            b.OnInterruptStep();
            PlayerLoop.RunFor(0.1f);
            Assert.Equal((1, false), (manager.StepIndex, manager.Finished));
        }

        [Fact]
        public void AnActionOfCombinedTypesClonesOntoAndDestroysTheCopy()
        {
            var cube = new GameObject("cube");
            var copy = new GameObject("copy");
            // Action types are flags, so one action can both move and scale.
            var grow = Action(Kind.Position | Kind.Scale, cube.transform);
            grow.DestroyIt = true;
            // MakeClone copies the action and retargets the copy from cube to copy.
            var clone = grow.MakeClone(cube, copy);
            Assert.Same(copy.transform, clone.TargetTransform);
            clone.OnStart();
            // OnStart, then Invoke with 1, runs the copied action. With DestroyIt, the copy
            // object, not the original cube, is gone after a step.
            clone.Invoke(1f);
            PlayerLoop.Step();
            Assert.True(copy == null && cube != null);
        }

        [Fact]
        public void AnimationSubStepEndsWithItsClipAndDragSubStepWithTheDrop()
        {
            var camera = MouseEventSystemTests.MainCamera();
            new GameObject("system").AddComponent<MouseEventSystem>();
            var actor = ClickScriptsTests.Actor("actor", "wave");
            // An event calling Next 1 s into the clip. The AnimationEffect is given the manager so
            // that the clip's end can advance the pipeline.
            actor.clip.AddEvent(new AnimationEvent { functionName = "Next", time = 1f });
            var effect = actor.gameObject.AddComponent<AnimationEffect>();
            (effect.Anime, effect.Manager) = (actor, manager);
            var space = new GameObject("space").AddComponent<DockSpace>();
            space.transform.position = new Vector3(3, 0, 0);
            DockItem item = null;
            item = MouseEventSystemTests.Cube("piece", new Vector3(-2, 0, 0), MouseEventObject.MouseEventType.Drag, go =>
            {
                item = go.AddComponent<DockItem>();
                // A one-slot array that the drag sub-step fills with its target space.
                item.DockTargets = new DockSpaceBase[1];
                var mouse = go.GetComponent<MouseEventObject>();
                mouse.OnMouseDown.AddPersistentListener(item.OnMouseDownEvent);
                mouse.OnMouseUp.AddPersistentListener(item.OnMouseUpEvent);
                // The mouse handler starts disabled so the test sees the drag sub-step switch it
                // on, and off again after the drop.
                mouse.enabled = false;
                // The dock's final action calls Next with the item, which ends the drag sub-step.
                item.Actions[0].FinalAction.AddPersistentListener(e => manager.Next(item));
            }).GetComponent<DockItem>();
            var wave = Sub(SubStep.StepType.Animation, s => (s.AnimationObject, s.AnimationClip) = (actor, "wave"));
            var drag = Sub(SubStep.StepType.DragAndDrop, s => (s.DragObject, s.TargetSpace) = (item.gameObject, space));
            Wake(Step("play", Pipe("P", Node(new StepPipeline[0]), wave, drag)));
            // On wake the first sub-step plays wave, and the drag is not live yet.
            Assert.True(actor["wave"].enabled);
            Assert.False(item.GetComponent<MouseEventObject>().enabled);

            // Just past the 1 s event, the animation sub-step has ended and the drag sub-step has
            // enabled dragging and set the target.
            PlayerLoop.RunFor(1.05f);
            Assert.True(item.GetComponent<MouseEventObject>().enabled);
            Assert.Same(space, item.DockTargets[0]);
            Vector2 to = camera.WorldToScreenPoint(space.transform.position);
            // Press on the item, move to the space and release, all at screen points from the
            // camera, with a step between so each event is handled.
            UIPointer.Down(camera.WorldToScreenPoint(item.transform.position));
            PlayerLoop.Step();
            UIPointer.Move(to);
            PlayerLoop.Step();
            UIPointer.Up(to);
            PlayerLoop.RunFor(0.5f);
            Assert.Same(space, item.CurrentDockSpace);
            Assert.True(manager.Finished);
            Assert.False(item.GetComponent<MouseEventObject>().enabled);
        }

        [Fact]
        public void AnimationEffectLoopAnimationAndLifeAnimationPlayLoopAndEndTheirClips()
        {
            var log = new List<string>();
            var paused = ClickScriptsTests.Actor("paused", "walk");
            var effect = paused.gameObject.AddComponent<AnimationEffect>();
            effect.Anime = paused;
            // Stopped after 0.5 s, the clip is paused rather than rewound. A further 0.5 s changes
            // nothing, and Play resumes at normalized time 0.5, checked to one decimal.
            effect.Play();
            PlayerLoop.RunFor(0.5f);
            effect.Stop();
            PlayerLoop.RunFor(0.5f);
            Assert.False(paused.isPlaying);
            effect.Play();
            Assert.Equal(0.5f, paused["walk"].normalizedTime, 1);

            var looped = ClickScriptsTests.Actor("looped", "spin");
            // DoAction at 0.5 s and Play at 1 s in each loop: over 2.2 s DoAction fires at 0.5 and
            // 1.5, so the log holds two entries.
            looped.clip.AddEvent(new AnimationEvent { functionName = "DoAction", time = 0.5f });
            looped.clip.AddEvent(new AnimationEvent { functionName = "Play", time = 1f });
            var loop = looped.gameObject.AddComponent<LoopAnimation>();
            loop.OnDoAction.AddPersistentListener(() => log.Add("action"));
            loop.Play();
            PlayerLoop.RunFor(2.2f);
            loop.Stop();
            Assert.False(looped.isPlaying);
            Assert.Equal(2, log.Count);

            var life = ClickScriptsTests.Actor("life", "born", "live");
            // Each clip ends with NextAnimation at 1 s, so the clone plays born, then live, and is
            // destroyed after the second.
            foreach (AnimationState state in life) state.clip.AddEvent(new AnimationEvent { functionName = "NextAnimation", time = 1f });
            // The template stays inactive. MakeClone puts a copy under place, which starts on
            // born.
            life.gameObject.SetActive(false);
            var template = life.gameObject.AddComponent<LifeAnimation>();
            template.OnStartPlay.AddPersistentListener(i => log.Add("clip " + i));
            template.OnCloneObject.AddListener((o, c) => log.Add("clone"));
            template.OnDestroyObject.AddPersistentListener(() => log.Add("end"));
            var place = new GameObject("place").transform;
            template.MakeClone(place);
            var copy = place.GetChild(0).GetComponent<Animation>();
            Assert.True(copy["born"].enabled);
            PlayerLoop.RunFor(2.1f);
            // GetRange(2, 4) skips the two loop entries. After 2.1 s the clone is gone and the
            // template remains.
            Assert.Equal(new[] { "clone", "clip 0", "clip 1", "end" }, log.GetRange(2, 4));
            Assert.True(copy == null && template != null);
        }

        [Fact]
        public void CommandAnimationBehaviourRunsItsCommandWithTheAnimatedValues()
        {
            var actor = ClickScriptsTests.Actor("actor", "count");
            // The curve drives Value_3 from 0 to 10 over one second, so 0.5 s in it is at 5.
            actor.clip.SetCurve("", typeof(CommandAnimationBehaviour), "Value_3", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 10)));
            var behaviour = actor.gameObject.AddComponent<CommandAnimationBehaviour>();
            var prefab = GameObject.CreatePrefab("command");
            var command = prefab.AddComponent<ExecuteCommand>();
            // The command calls GetValue(3) on the behaviour and saves the result as v.
            var read = new MethodCommand { CurrentComponent = behaviour, TargetMethod = "GetValue", MethodInfo = "Single GetValue(Int32)" };
            read.Arguments = new[] { new MethodCommandArgument { Type = ArgType.Integer, Value = 3 } };
            command.Commands = new[] { new ExecuteCommand.Statement { Type = ExecuteCommand.StatementType.Function, VariableToSave = "v", MainAction = read } };
            // The command used is the instance made from the prefab. It reads the animated value:
            // v is 5 to whole-number precision and equals GetValue(3).
            command = behaviour.Command = Object.Instantiate(prefab).GetComponent<ExecuteCommand>();
            actor.Play();
            PlayerLoop.RunFor(0.5f);
            Assert.Equal(5f, command.GetF("v"), 0);
            Assert.Equal(behaviour.GetValue(3), command.GetF("v"));
        }
    }
}
