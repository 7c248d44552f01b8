// Issue 2: the tween engine (TweenParameter, its MonoBehaviour extensions, TweenProcess, TweenFunction,
// CurveTween, Beater) run on the stand-in's player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BelteMex.Tween;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// Empty MonoBehaviour that gives the tweens an object to run on.
    /// </summary>
    public class Host : MonoBehaviour { }

    public class TweenTests
    {
        /// <summary>
        /// Every Record call in order, with the tween's name, the game time, the value, the state
        /// and the progress.
        /// </summary>
        readonly List<(string name, float time, float value, RunState state, float progress)> log = new();

        public TweenTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
        }

        void Record(object sender, float value, RunState state)
        {
            // Record casts its sender to TweenParameterBase, so it only suits tweens that pass
            // their parameter as the sender; the TweenFunction.Run check uses its own delegate
            // because that sender is a data array.
            var p = (TweenParameterBase)sender;
            log.Add((p.Name, UnityEngine.Time.time, value, state, p.TimeProgress));
        }

        List<(string name, float time, float value, RunState state, float progress)> Of(string name) => log.Where(e => e.name == name).ToList();

        [Fact]
        public void ChainRunsLinkAfterLinkWithDelayEasingAndCountedPingPong()
        {
            var host = new GameObject("host").AddComponent<Host>();
            int starts = 0, finals = 0;
            // Head "a" runs 0 to 10 over 0.5 s with easeInQuad after a 0.25 s delay; its start
            // action fires on RunTween, yet nothing is logged in the first 0.2 s because the delay
            // has not run out.
            var head = TweenParameter.NewTween(host, "a", 0.5f, Record, TweenFunctionType.easeInQuad, delay: 0.25f,
                start: 0f, end: 10f, startAct: p => starts++, finalAct: p => finals++);
            var tail = head.NextTween("b", 0.25f, Record, TweenFunctionType.linear, loop: LoopType.PingPong, loopCount: 2,
                finalAct: p => finals++);

            // RunTween on the tail link returns the head, so the chain runs from its first link.
            Assert.Same(head, tail.RunTween());
            Assert.True(head.IsPlaying);
            Assert.Equal(1, starts);
            PlayerLoop.RunFor(0.2f);
            Assert.Empty(log);

            PlayerLoop.RunFor(2f);
            var a = Of("a");
            Assert.True(a[0].time >= 0.25f - 1e-4f);
            Assert.Equal((RunState.Start, 0f), (a[0].state, a[0].value));
            Assert.Equal((RunState.End, 10f), (a[^1].state, a[^1].value));
            // 0.5 s at 1/60 s per step is about 30 calls.
            Assert.InRange(a.Count, 28, 33);
            foreach (var e in a.Where(e => e.state == RunState.Running))
                Assert.Equal(10f * e.progress * e.progress, e.value, 3);

            // b starts once a has ended, and makes exactly two passes: 0 -> 1, then back 1 -> 0.
            var b = Of("b");
            Assert.True(log.IndexOf(b[0]) > log.IndexOf(a[^1]));
            // With PingPong and loopCount 2, b makes two passes, each with its own Start and End;
            // finals is 2 because a and b each fire their final action once, not once per pass.
            var marks = b.Where(e => e.state != RunState.Running).Select(e => (e.state, e.value)).ToArray();
            Assert.Equal(new[] { (RunState.Start, 0f), (RunState.End, 1f), (RunState.Start, 1f), (RunState.End, 0f) }, marks);
            Assert.Equal(2, finals);
            Assert.False(head.IsPlaying);
            Assert.False(tail.IsPlaying);
        }

        [Fact]
        public void StopTweenOnTheHeadStopsTheRunningLink()
        {
            var host = new GameObject("host").AddComponent<Host>();
            var head = TweenParameter.NewTween(host, "a", 0.1f, Record);
            var endless = head.NextTween("b", 0.2f, Record, loop: LoopType.PingPong);
            head.RunTween();
            PlayerLoop.RunFor(1f);
            // b has no loop count, so its 0.2 s passes keep running; in the 0.9 s after a ends, at
            // least three passes finish.
            Assert.True(Of("b").Count(e => e.state == RunState.End) >= 3);
            Assert.True(endless.IsPlaying);

            // Stopping the head also stops the link that is running, and the log stays still
            // afterwards.
            head.StopTween();
            Assert.False(endless.IsPlaying);
            int n = log.Count;
            PlayerLoop.RunFor(0.5f);
            Assert.Equal(n, log.Count);

            // Without a host script a tween never runs.
            var idle = TweenParameter.Do(null, 0.2f, Record);
            PlayerLoop.RunFor(0.5f);
            Assert.False(idle.IsPlaying);
            Assert.Equal(n, log.Count);
        }

        [Fact]
        public void RestartingAChainStopsItsRunningLinkAndStopTweenThenStopsTheHead()
        {
            var host = new GameObject("host").AddComponent<Host>();
            var head = TweenParameter.NewTween(host, "a", 0.1f, Record);
            var endless = head.NextTween("b", 0.2f, Record, loop: LoopType.PingPong);
            head.RunTween();
            PlayerLoop.RunFor(0.5f);
            // StartTween on a link of a running chain restarts it from the head: the head plays
            // again and the looping link stops; StopTween on the head then silences the whole
            // chain.
            endless.StartTween();
            Assert.Equal((true, false), (head.IsPlaying, endless.IsPlaying));
            head.StopTween();
            Assert.False(head.IsPlaying);
            int n = log.Count;
            PlayerLoop.RunFor(0.5f);
            Assert.Equal(n, log.Count);
        }

        [Fact]
        public void WaitTimeUpdatesRunFasterWithTheTimeScale()
        {
            var host = new GameObject("host").AddComponent<Host>();
            // With a time scale of 2, the 0.8 s run ends near 0.4 s of game time; with updates
            // only every 0.2 s, Record is called just three times in all.
            TweenParameter.NewTween(host, "w", 0.8f, Record, timeScale: 2f, waitTimeUpdate: true, waitTime: 0.2f).RunTween();
            PlayerLoop.RunFor(1f);
            var w = Of("w");
            Assert.Equal((RunState.End, 3), (w[^1].state, w.Count));
            Assert.InRange(w[^1].time, 0.4f - 1e-3f, 0.45f);
        }

        [Fact]
        public void ExtensionsMoveRotateAndScaleTheTransform()
        {
            var host = new GameObject("mover").AddComponent<Host>();
            var target = new GameObject("target").transform;
            target.position = new Vector3(4f, 0f, 0f);

            // The move runs linearly from the origin to target's position over 1 s, so at 0.4 s x
            // is near 0.4 * 4 = 1.6; the end point follows target when it later moves to x 8.
            host.DoMove(1f, Vector3.zero, target, TweenFunctionType.linear, local: false);
            // A linear turn from 0 to 90 degrees over 1 s reaches about 36 degrees at 0.4 s.
            host.DoRotate(1f, Vector3.zero, new Vector3(0f, 90f, 0f), TweenFunctionType.linear);
            // The 0.5 s delay keeps the scale at one when 0.4 s has passed; easeOutBack may
            // overshoot, but the run ends exactly on (2, 3, 4).
            host.DoScale(1f, new Vector3(0.5f, 0.5f, 0.5f), new Vector3(2f, 3f, 4f), TweenFunctionType.easeOutBack, delay: 0.5f);

            PlayerLoop.RunFor(0.4f);
            Assert.InRange(host.transform.position.x, 1.4f, 1.8f);
            Assert.InRange(host.transform.localEulerAngles.y, 32f, 40f);
            Assert.Equal(Vector3.one, host.transform.localScale);  // still in its delay

            // A Transform end point is followed while it moves.
            target.position = new Vector3(8f, 0f, 0f);
            PlayerLoop.RunFor(1.3f);
            Assert.Equal(new Vector3(8f, 0f, 0f), host.transform.position);
            Assert.Equal(90f, host.transform.localEulerAngles.y, 3);
            Assert.Equal(new Vector3(2f, 3f, 4f), host.transform.localScale);
        }

        [Fact]
        public void CreateTweenWaitsForStartTweenAndPassesItsData()
        {
            var host = new GameObject("host").AddComponent<Host>();
            var got = new List<(object data, float value)>();
            // The sender is cast to TweenParameter to read the data given when the tween was
            // created.
            OnUpdateDelegate onUpdate = (o, v, s) => got.Add((((TweenParameter)o).TweenData, v));

            // CreateTween only builds the tween: nothing runs until StartTween, after which the
            // values go from 2 to 4 with "payload" attached.
            var created = host.CreateTween(0.5f, onUpdate, TweenFunctionType.linear, "payload", start: 2f, end: 4f);
            PlayerLoop.RunFor(0.3f);
            Assert.Empty(got);
            Assert.False(created.IsPlaying);

            created.StartTween();
            PlayerLoop.RunFor(1f);
            Assert.Equal(("payload", 2f), got[0]);
            Assert.Equal(("payload", 4f), got[^1]);

            // The StartTween extension creates the tween and starts it, and its first update with
            // data 7 arrives within the call.
            var started = host.StartTween(0.5f, onUpdate, TweenFunctionType.linear, 7);
            Assert.True(started.IsPlaying);
            Assert.Equal((object)7, got[^1].data);
        }

        [Fact]
        public void TweenProcessRunsItsItemsInOrder()
        {
            var host = new GameObject("host").AddComponent<Host>();
            var order = new List<string>();
            var seen = new List<(string item, float time, float value, RunState state)>();
            OnUpdateDelegate rec(string item) => (o, v, s) => seen.Add((item, UnityEngine.Time.time, v, s));
            var process = new TweenProcess
            {
                StartAction = p => order.Add("start"),
                FinalAction = p => order.Add("final"),
            };
            // Items run one after another: "two" waits its 0.25 s delay after "one" ends, then
            // eases 5 to 6 with easeOutQuad; StartAction and FinalAction fire once each for the
            // whole process.
            process.Processes.Add(new TweenProcess.TweenItem { Time = 0.25f, Start = 0f, End = 1f, OnOpdate = rec("one") });
            process.Processes.Add(new TweenProcess.TweenItem { Time = 0.25f, Delay = 0.25f, Start = 5f, End = 6f, TweenType = TweenFunctionType.easeOutQuad, OnOpdate = rec("two") });

            process.StartTween(host);
            Assert.True(process.IsPlaying);
            PlayerLoop.RunFor(1.5f);

            int lastOne = seen.FindLastIndex(e => e.item == "one");
            int firstTwo = seen.FindIndex(e => e.item == "two");
            Assert.Equal(("one", 1f, RunState.End), (seen[lastOne].item, seen[lastOne].value, seen[lastOne].state));
            // The first call for "two" comes right after the last call for "one" and at least 0.25
            // s later.
            Assert.Equal(lastOne + 1, firstTwo);
            Assert.True(seen[firstTwo].time - seen[lastOne].time >= 0.25f - 1e-4f);
            Assert.Equal((5f, RunState.Start), (seen[firstTwo].value, seen[firstTwo].state));
            Assert.Equal((6f, RunState.End), (seen[^1].value, seen[^1].state));
            Assert.Equal(new[] { "start", "final" }, order);
            Assert.False(process.IsPlaying);
        }

        [Fact]
        public void EasingFunctionsSpanStartToEndAndRunEndsOnTheEndValue()
        {
            // Every enum value is checked: custom has no function, and each other function maps t
            // 0 to start and t 1 to end; Ease takes (type, t, start, end), while the delegate
            // takes (start, end, t).
            foreach (TweenFunctionType type in Enum.GetValues(typeof(TweenFunctionType)))
            {
                TweenDelegate f = TweenFunction.GetEasingFunction(type);
                if (type == TweenFunctionType.custom) { Assert.Null(f); continue; }
                Assert.Equal(2f, f(2f, 6f, 0f), 3);
                Assert.Equal(6f, f(2f, 6f, 1f), 3);
                Assert.Equal(f(2f, 6f, 0.3f), TweenParameter.Ease(type, 0.3f, 2f, 6f));
            }
            // Worked midpoints from 2 to 6: linear gives 4; easeOutQuad gives 2 + 4 * 0.75 = 5;
            // easeInOutCubic gives 4 by symmetry; the Back curves overshoot past 1 and dip below
            // 0.
            Assert.Equal(4f, TweenFunction.linear(2f, 6f, 0.5f), 4);
            Assert.Equal(5f, TweenFunction.easeOutQuad(2f, 6f, 0.5f), 4);
            Assert.Equal(4f, TweenFunction.easeInOutCubic(2f, 6f, 0.5f), 4);
            Assert.True(TweenFunction.easeOutBack(0f, 1f, 0.7f) > 1f);
            Assert.True(TweenFunction.easeInBack(0f, 1f, 0.2f) < 0f);

            // TweenFunction.Run hands its own sender on and reports Start, Running..., End.
            var host = new GameObject("host").AddComponent<Host>();
            var data = new object[] { "sender" };
            var states = new List<(object sender, float value, RunState state)>();
            // This Run goes from 1 to 0 over 0.5 s with data as the sender, so about 30 Running
            // calls fall between Start and End.
            host.StartCoroutine(TweenFunction.Run(data, 1f, 0f, 0.5f, TweenFunction.easeInOutQuad, (o, v, s) => states.Add((o, v, s))));
            PlayerLoop.RunFor(1f);
            Assert.All(states, e => Assert.Same(data, e.sender));
            Assert.Equal((1f, RunState.Start), (states[0].value, states[0].state));
            Assert.Equal((0f, RunState.End), (states[^1].value, states[^1].state));
            Assert.InRange(states.Count(e => e.state == RunState.Running), 25, 31);
        }

        [Fact]
        public void CurveTweenMapsAlongItsCurvesAndServesAsACustomEasing()
        {
            var curves = new GameObject("curves").AddComponent<CurveTween>();
            // With no curves, Curve is linear: 2 + 4 * 0.25 = 3.
            Assert.Equal(3f, curves.Curve(2f, 6f, 0.25f), 4);  // no curves: linear

            var half = new AnimationCurve(new Keyframe(0f, 0.5f), new Keyframe(1f, 0.5f));
            var ramp = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            // The flat curve returns 0.5 for every t, so Curve(2, 6, 0.9) is 2 + 4 * 0.5 = 4; in
            // Curve3, each axis here also maps t 0.5 to 0.5, giving (5, 5, 1).
            curves.Curves = new[] { half, ramp, half };
            Assert.Equal(4f, curves.Curve(2f, 6f, 0.9f), 4);
            Assert.Equal(new Vector3(5f, 5f, 1f), curves.Curve3(Vector3.zero, new Vector3(10f, 10f, 2f), 0.5f));
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.5f), curves.CurveC(Color.clear, Color.white, 0.5f)); // 3 curves: linear

            // A type with no easing function falls back to CustomTweenFunction.
            var tween = TweenParameter.NewTween(curves, "c", 0.5f, Record, (TweenFunctionType)(-1), start: 2f, end: 6f);
            tween.CustomTweenFunction = curves.Curve;
            tween.RunTween();
            PlayerLoop.RunFor(1f);
            Assert.All(Of("c").Where(e => e.state == RunState.Running), e => Assert.Equal(4f, e.value, 4));
            Assert.Equal(6f, Of("c")[^1].value);
        }

        [Fact]
        public void BeaterBeatsWithItsDelayUntilContinueIsClearedOrStopped()
        {
            var beater = new GameObject("beater").AddComponent<Beater>();
            // Beats are 0.5 s apart; the OnGetContinue listener clears Continue once three beats
            // have occurred, so the run stops with one OnStart and one OnFinal.
            beater.NextDelayTime = 0.5f;
            var beats = new List<float>();
            int starts = 0, finals = 0;
            beater.OnStart.AddListener(() => starts++);
            beater.OnBeat.AddListener(() => beats.Add(UnityEngine.Time.time));
            beater.OnFinal.AddListener(() => finals++);
            beater.OnGetContinue.AddListener(() => { if (beats.Count == 3) beater.Continue = false; });

            beater.Play();
            Assert.True(beater.Playing);
            PlayerLoop.RunFor(3f);
            Assert.Equal(3, beats.Count);
            Assert.InRange(beats[2] - beats[1], 0.5f - 1e-4f, 0.55f);
            Assert.Equal((1, 1), (starts, finals));
            Assert.False(beater.Playing);

            // Stop ends the beats without OnFinal.
            beater.Continue = true;
            beater.Play();
            PlayerLoop.RunFor(0.6f);
            beater.Stop();
            PlayerLoop.RunFor(2f);
            Assert.Equal(5, beats.Count);
            Assert.Equal((2, 1), (starts, finals));
            Assert.False(beater.Playing);
        }
    }
}
