// The Tween component: a tween set up in its serialized fields (as a scene holds them, before Awake) runs on
// its calls and feeds its value entry, its update entry or its UnityEvent, with its start and end events
// and its custom easing entry.
using System.Collections.Generic;
using System.Reflection;
using BelteMex;
using BelteMex.PropertyDrawerLib.MethodEntry;
using BelteMex.Tween;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// Test double whose public methods are reached only by name, through the TargetMethod strings
    /// "Take", "Step" and "Square", so renaming one breaks those entries; every value it receives,
    /// and each run state from Step, is appended in arrival order.
    /// </summary>
    public class TweenSink : MonoBehaviour
    {
        public readonly List<float> Values = new List<float>();
        public readonly List<RunState> States = new List<RunState>();
        public void Take(float value) { Values.Add(value); }
        public void Step(object sender, float value, RunState state) { Values.Add(value); States.Add(state); }
        /// <summary>
        /// Quadratic ease-in from start to end: with start 0, end 2 and t 0.5 it returns 0 + 2 *
        /// 0.25 = 0.5, and t 1 gives exactly 2.
        /// </summary>
        public float Square(float start, float end, float t) { return start + (end - start) * t * t; }
    }

    public class TweenComponentTests
    {
        /// <summary>
        /// The listeners added in Make count StartAction and FinalAction calls; xUnit builds a new
        /// instance per test, so both counters begin at zero in each test.
        /// </summary>
        readonly TweenSink sink;
        int starts, finals;

        /// <summary>
        /// Each test gets a fresh player loop with fixed 1/60 s steps and no real-time pacing, so
        /// RunFor advances simulated time only and step counts are predictable.
        /// </summary>
        public TweenComponentTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
            sink = new GameObject("sink").AddComponent<TweenSink>();
        }

        /// <summary>
        /// Reads or writes an instance field of any visibility through reflection; a misspelt name
        /// makes GetField return null, and the call then throws.
        /// </summary>
        static void Field(object o, string name, object value)
        {
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);
        }

        static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
        }

        /// <summary>The component on an inactive object, its fields set as the scene file holds them, then woken.</summary>
        Tween Make(System.Action<Tween> fields)
        {
            // The object starts inactive so Awake does not run on AddComponent; the fields are set
            // first and only the SetActive(true) at the end wakes the component with them in
            // place.
            var go = new GameObject("tween");
            go.SetActive(false);
            var tween = go.AddComponent<Tween>();
            // Default run: 0.5 s, linear; at 1/60 s per step that is about 30 updates, which is
            // where the 28 to 33 range below comes from.
            Field(tween, "_Time", 0.5f);
            Field(tween, "_TweenType", TweenFunctionType.linear);
            var details = Field(tween, "Details");
            ((UnityEngine.Events.UnityEvent)Field(details, "StartAction")).AddPersistentListener(() => starts++);
            ((UnityEngine.Events.UnityEvent)Field(details, "FinalAction")).AddPersistentListener(() => finals++);
            // The caller's settings are applied after the defaults, so they override them.
            fields(tween);
            go.SetActive(true);
            return tween;
        }

        [Fact]
        public void StartTweenFeedsTheValueEntryFromStartToEnd()
        {
            var tween = Make(t => Field(t, "Value", new FloatAction { CurrentComponent = sink, TargetMethod = "Take" }));
            // Waking alone starts nothing: 0.2 s passes with no value delivered.
            PlayerLoop.RunFor(0.2f);
            Assert.Empty(sink.Values);

            // StartTween takes effect at once: IsPlaying is true and StartAction has fired before
            // any loop step.
            tween.StartTween();
            Assert.True(tween.IsPlaying);
            Assert.Equal(1, starts);
            PlayerLoop.RunFor(0.7f);
            Assert.Equal(0f, sink.Values[0]);
            Assert.Equal(1f, sink.Values[^1]);
            Assert.InRange(sink.Values.Count, 28, 33);
            // A SortedSet drops duplicates and sorts, so this equality holds only if the values
            // strictly increase.
            Assert.Equal(sink.Values, new SortedSet<float>(sink.Values));
            Assert.Equal(1, finals);
        }

        [Fact]
        public void UpdateEntryAndCustomEasingReplaceTheDefaults()
        {
            var tween = Make(t =>
            {
                // With the custom type and _EndT 2, easing comes from Square from 0 to 2, so each
                // value is 2 * progress^2; for example, progress 0.5 gives 0.5.
                Field(t, "_TweenType", TweenFunctionType.custom);
                Field(t, "_EndT", 2f);
                Field(t, "OnUpdate", new Tween.TweenEvent { CurrentComponent = sink, TargetMethod = "Step" });
                Field(Field(t, "Details"), "CustomTweenFunction", new Tween.TweenFuncEvent { CurrentComponent = sink, TargetMethod = "Square" });
            });
            tween.StartTween();
            PlayerLoop.RunFor(0.25f);
            float progress = tween.TimeProgress;
            Assert.Equal(2f * progress * progress, sink.Values[^1], 3);
            PlayerLoop.RunFor(0.5f);
            Assert.Equal((RunState.Start, RunState.End), (sink.States[0], sink.States[^1]));
            Assert.Equal(2f, sink.Values[^1]);
        }

        [Fact]
        public void ConnectTurnsTheTweenBackFromWhereItIs()
        {
            var tween = Make(t =>
            {
                // With UseUnityEvent set, values go to the ValueFunction UnityEvent rather than to
                // a method entry.
                Field(t, "UseUnityEvent", true);
                ((FloatUnityEvent)Field(t, "ValueFunction")).AddPersistentListener(sink.Take);
            });
            tween.StartTween();
            PlayerLoop.RunFor(0.25f);
            float reached = sink.Values[^1];
            // Halfway through a 0.5 s linear run, the value sits near 0.5.
            Assert.InRange(reached, 0.3f, 0.7f);

            // Connect(false) turns the run back from the value it has reached towards 0 and starts
            // it again, so StartAction fires a second time while the interrupted run never reaches
            // FinalAction.
            tween.Connect(false);
            Assert.Equal((reached, 0f), (tween.StartT, tween.EndT), new ToleranceComparer());
            PlayerLoop.RunFor(0.7f);
            Assert.Equal(0f, sink.Values[^1]);
            // The turned-back run started again; only it ended.
            Assert.Equal((2, 1), (starts, finals));
            tween.InverseConnect();
            Assert.Equal((0f, 1f), (tween.StartT, tween.EndT), new ToleranceComparer());
        }

        /// <summary>
        /// The first items match within 0.05 and the second within 1e-6; GetHashCode is constant,
        /// so only Equals decides.
        /// </summary>
        class ToleranceComparer : IEqualityComparer<(float, float)>
        {
            public bool Equals((float, float) a, (float, float) b) => Mathf.Abs(a.Item1 - b.Item1) < 0.05f && Mathf.Abs(a.Item2 - b.Item2) < 1e-6f;
            public int GetHashCode((float, float) v) => 0;
        }
    }
}
