// SimpleTweenColor: its group starts shown or hidden, and On fades it in or out from where it is.
using DalroRo.Standard;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    public class SimpleTweenColorTests
    {
        [Fact]
        public void OnFadesTheGroupFromItsCurrentAlpha()
        {
            var drag = UIScene.Begin();
            var fade = drag.gameObject.AddComponent<SimpleTweenColor>();
            (fade.Target, fade.TweenType, fade.Step) = (drag.gameObject.AddComponent<CanvasGroup>(), BelteMex.Tween.TweenFunctionType.linear, 0.25f);
            UIScene.Wake(drag);
            // With On left false, Wake starts the group hidden at alpha 0.
            Assert.Equal(0f, fade.Target.alpha);

            fade.On = true;
            PlayerLoop.RunFor(0.05f);
            // At 0.05 s the fade in is only partway, between 0.25 and 0.75.
            float reached = fade.Target.alpha;
            Assert.InRange(reached, 0.25f, 0.75f);
            // Turning On off midway leaves alpha where it was, so the fade out starts from the
            // reached value. 0.2 s later alpha is 0 and On reads false.
            fade.On = false;
            Assert.Equal(reached, fade.Target.alpha);
            PlayerLoop.RunFor(0.2f);
            Assert.Equal((0f, false), (fade.Target.alpha, fade.On));
        }
    }
}
