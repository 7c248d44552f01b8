// SimpleHintColor pulses its target between its two colours, at its alpha.
using DalroRo.Standard;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class SimpleHintColorTests
    {
        [Fact]
        public void ColourFollowsTheSineOfTime()
        {
            var drag = UIScene.Begin();
            var hint = drag.gameObject.AddComponent<SimpleHintColor>();
            (hint.Target, hint.A, hint.B, hint.Alpha) = (UIScene.Add<Image>("Hint", drag.transform, 10, 10), new Color(1, 0, 0), new Color(0, 0, 1), 0.5f);
            UIScene.Wake(drag);
            while (Time.time < 0.25f - 1e-4f) PlayerLoop.Step();
            // At a quarter-second the target is expected to be fully B at alpha 0.5; the loop
            // above stops once time reaches 0.25 s, allowing a small float tolerance.
            Assert.Equal(new Color(0, 0, 1, 0.5f), hint.Target.color);
            while (Time.time < 0.75f - 1e-4f) PlayerLoop.Step();
            // Half a second later the pulse is expected at the other extreme, fully A.
            Assert.Equal(new Color(1, 0, 0, 0.5f), hint.Target.color);
        }
    }
}
