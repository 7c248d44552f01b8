// CircleSlider: a press on its button and a drag round its centre set the value, the button and the fill.
using BelteMex;
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class CircleSliderTests
    {
        [Fact]
        public void DraggingTheButtonRoundTheCentreSetsTheValue()
        {
            var drag = UIScene.Begin();
            // SliderEvents gets change calls through the DelegateInformation by its method name
            // "Changed"; its Log entries have the form "old->new".
            var events = drag.gameObject.AddComponent<SliderEvents>();
            var slider = UIScene.Rect("Circle", drag.transform, 300, 300).gameObject.AddComponent<CircleSlider>();
            slider.UIRoot = drag.gameObject;
            slider.Value = 50;
            slider.SliderCenter = UIScene.Add<Image>("Centre", slider.transform, 10, 10);
            slider.SliderProgress = UIScene.Add<Image>("Progress", slider.transform, 10, 10);
            slider.SliderButton = UIScene.Add<Image>("Button", slider.transform, 40, 40);
            slider.OnChangeValueInfo = new DelegateInformation { TargetBehaviour = events, TargetMethod = "Changed" };
            UIScene.Wake(drag);
            // Value 50 is expected to put the button straight below the centre, 100 away, with the
            // fill half full.
            Assert.True(slider.SliderButton.rectTransform.anchoredPosition == new Vector2(0, -100));
            Assert.Equal(0.5f, slider.SliderProgress.fillAmount, 4);

            // A press away from the button does nothing.
            UIScene.Drag(new Vector2(-100, 0), new Vector2(0, 100));
            Assert.Equal(50f, slider.Value);

            // Worked numbers: the press lands on the button at (0,-100), and the drag goes a
            // quarter turn to (100,0). The button should follow to x = 100, and the fill should
            // grow from 0.5 to 0.75, while the value is expected to become 78.125.
            UIScene.Drag(new Vector2(0, -100), new Vector2(100, 0));
            Assert.Equal(78.125f, slider.Value, 3);
            Assert.Equal(100f, slider.SliderButton.rectTransform.anchoredPosition.x, 3);
            Assert.Equal(0.75f, slider.SliderProgress.fillAmount, 4);
            Assert.False(slider.IsClick);
            // The first logged change starts from 50 and the last ends at 78.125. IsClick is
            // expected to be cleared once the drag is over.
            Assert.Equal(("50->", "->78.125"), (events.Log[0][..4], events.Log[^1][^8..]));
        }
    }
}
