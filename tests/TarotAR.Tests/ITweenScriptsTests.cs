// The scripts that move things with iTween: LightbulbShowUp, MicrocoseffectControl, windows_line and
// iTweenEventSample's callbacks.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// xUnit calls Dispose after each test, which detaches the log handler added in the
    /// constructor.
    /// </summary>
    public class ITweenScriptsTests : System.IDisposable
    {
        readonly List<string> logs = new List<string>();

        public ITweenScriptsTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
            // Log messages are collected so the iTweenEventSample test can check its start and
            // completion messages.
            Debug.OnLog += logs.Add;
        }

        public void Dispose() { Debug.OnLog -= logs.Add; }

        [Fact]
        public void LightbulbShowUpHidesItsLightThenSpringsItBackAfterTheDelay()
        {
            var light = new GameObject("light");
            light.transform.position = new Vector3(1, 2, 0);
            var show = new GameObject("bulb").AddComponent<LightbulbShowUp>();
            show.light = light;
            show.Ymv = 0.5f;
            show.DelayTime = 0.5f;
            show.Mtime = 1f;
            PlayerLoop.Step();
            // After one step the light is inactive, sits Ymv = 0.5 below its start at y 1.5, and
            // has zero scale.
            Assert.Equal((false, new Vector3(1, 1.5f, 0), Vector3.zero), (light.activeSelf, light.transform.position, light.transform.localScale));

            PlayerLoop.RunFor(0.7f);
            Assert.True(light.activeSelf);
            // Past DelayTime (0.5 s) the light is active again and rising. The range up to 2.5
            // leaves room for a spring overshoot past 2.
            Assert.InRange(light.transform.position.y, 1.6f, 2.5f);
            PlayerLoop.RunFor(1f);
            // By about 1.7 s it has settled at its starting position and full scale.
            Assert.Equal((new Vector3(1, 2, 0), Vector3.one), (light.transform.position, light.transform.localScale));
        }

        [Fact]
        public void MicrocoseffectControlOpensClosesAndReopensFromWhereACloseStopped()
        {
            var circle = new GameObject("circle");
            circle.transform.localPosition = new Vector3(3, 0, 0);
            var control = new GameObject("control").AddComponent<MicrocoseffectControl>();
            control.MicroCircle = circle;
            control.Mtime = 0.9f;
            control.Close = true;
            PlayerLoop.Step();
            // With Close set, one step puts the circle at the origin with zero scale and marks the
            // animation completed.
            Assert.Equal((Vector3.zero, Vector3.zero, true), (circle.transform.localPosition, circle.transform.localScale, control.AnimationCompleted));

            control.switchmicrosee();
            Assert.False(control.AnimationCompleted);
            PlayerLoop.RunFor(1f);
            // switchmicrosee from closed opens it: within 1 s (Mtime 0.9) it is back at (3, 0, 0)
            // at full scale.
            Assert.Equal((new Vector3(3, 0, 0), Vector3.one, true), (circle.transform.localPosition, circle.transform.localScale, control.AnimationCompleted));

            control.closemicrosee();
            PlayerLoop.RunFor(0.1f);
            float stoppedAt = circle.transform.localPosition.x;
            // 0.1 s into closing, the circle lies strictly between its two end points.
            Assert.InRange(stoppedAt, 0.1f, 2.9f);
            control.showmicrosee();
            PlayerLoop.Step();
            // Reopening starts from where the close stopped, not from 0 or 3, so one step moves it
            // less than 0.5.
            Assert.InRange(circle.transform.localPosition.x, stoppedAt - 0.5f, stoppedAt + 0.5f);
            PlayerLoop.RunFor(1f);
            // After reopening, State reads true as well as AnimationCompleted.
            Assert.Equal((new Vector3(3, 0, 0), Vector3.one, true, true), (circle.transform.localPosition, circle.transform.localScale, control.AnimationCompleted, control.State));
        }

        [Fact]
        public void WindowsLineMovesToItsThirdPointAndBackForEver()
        {
            var line = new GameObject("line");
            // The object stays inactive while TposX and time are set, so its activation sees them.
            line.SetActive(false);
            var w = line.AddComponent<windows_line>();
            w.TposX = new[] { 0f, 1f, 4f };
            w.time = 1f;
            line.SetActive(true);
            var xs = new List<float>();
            for (int i = 0; i < 5; i++) { PlayerLoop.RunFor(0.5f); xs.Add((float)System.Math.Round(line.transform.position.x)); }
            // Positions are rounded and sampled every 0.5 s, with each leg taking time = 1 s. The
            // x goes 0 → 4 → 0 and on through TposX[0] and TposX[2], so half a leg reads 2.
            Assert.Equal(new[] { 2f, 4f, 2f, 0f, 2f }, xs);
        }

        [Fact]
        public void ITweenEventSampleLogsTheStartAndTheEndOfATween()
        {
            var go = new GameObject("sample");
            go.AddComponent<iTweenEventSample>();
            // iTween calls the named methods on the object's components when the tween starts and
            // when it completes.
            iTween.ValueTo(go, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "onstart", "OnStartEvent", "oncomplete", "OnCompleteEvent"));
            PlayerLoop.Step();
            // After one step only the start message has been logged.
            Assert.Equal(new[] { "Tween Started!" }, logs);
            PlayerLoop.RunFor(0.6f);
            // The 0.5 s tween has completed by 0.6 s, adding the completion message.
            Assert.Equal(new[] { "Tween Started!", "Tween Completed!" }, logs);
        }
    }
}
