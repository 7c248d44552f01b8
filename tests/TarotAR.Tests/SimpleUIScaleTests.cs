// SimpleUIScale: its switch squashes or restores its target over ten fixed steps and sets its button; a
// change of the button from outside is followed.
using BelteMex.UnityUI;
using DalroRo.Standard;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class SimpleUIScaleTests
    {
        [Fact]
        public void SwitchAndButtonScaleTheTarget()
        {
            var drag = UIScene.Begin();
            var scale = drag.gameObject.AddComponent<SimpleUIScale>();
            scale.TargetUI = UIScene.Rect("Panel", drag.transform, 300, 300);
            scale.Button = UIScene.Add<Button>("Switch", drag.transform, 50, 50).gameObject.AddComponent<ButtonSwitch>();
            scale.Button.Images = new Sprite[2];
            scale.TweenType = BelteMex.Tween.TweenFunctionType.linear;
            UIScene.Wake(drag);

            // Two switches in a row end on, with the button following the state.
            scale.Switch();
            scale.Switch();
            Assert.True(scale.On && scale.Button.On);
            // At 0.1 s, six of the ten steps of 1/60 s, the scale is still partway. By 0.3 s it is
            // back at exactly 1.
            PlayerLoop.RunFor(0.1f);
            Assert.InRange(scale.TargetUI.localScale.x, 0.2f, 0.9f);
            PlayerLoop.RunFor(0.2f);
            Assert.Equal(new Vector3(1, 1, 1), scale.TargetUI.localScale);

            // Setting the button from outside does not move the scale by itself. ButtonValue reads
            // the button and squashes the target to 0 in x within the 0.3 s.
            scale.Button.On = false;
            scale.ButtonValue();
            PlayerLoop.RunFor(0.3f);
            Assert.False(scale.On);
            Assert.Equal(0f, scale.TargetUI.localScale.x, 4);
        }
    }
}
