// ButtonSwitch: its switch shows the on or off sprite, recolours the button (UseDark) or fades its frame
// (UseFrame); its index steps round its sprites; SwitchPopup follows a popup's state.
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class ButtonSwitchTests
    {
        /// <summary>
        /// The sprites are told apart only by name, so a blank 2×2 texture is enough.
        /// </summary>
        static Sprite Blank(string name)
        {
            var sprite = Sprite.Create(new Texture2D(2, 2), new UnityEngine.Rect(0, 0, 2, 2), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        [Fact]
        public void SwitchShowsTheStateBySpriteColourOrFrame()
        {
            // Every switch is configured before UIScene.Wake, so its start-up already sees Images,
            // UseDark and the frame settings.
            var drag = UIScene.Begin();
            var sprites = new[] { Blank("off"), Blank("on"), Blank("third") };
            var bySprite = UIScene.Add<Button>("BySprite", drag.transform, 80, 80).gameObject.AddComponent<ButtonSwitch>();
            bySprite.Images = sprites;
            var byColour = UIScene.Add<Button>("ByColour", drag.transform, 80, 80).gameObject.AddComponent<ButtonSwitch>();
            (byColour.Images, byColour.UseDark) = (sprites, true);
            var byFrame = UIScene.Add<Button>("ByFrame", drag.transform, 80, 80).gameObject.AddComponent<ButtonSwitch>();
            (byFrame.Images, byFrame.UseFrame, byFrame.FrameImage) = (sprites, true, UIScene.Add<Image>("Frame", byFrame.transform, 90, 90));
            byFrame.FrameImage.color = new Color(1, 1, 1, 0);
            // Only byColour is tied to the popup, which SwitchPopup reads further down.
            var popup = byColour.Popup = drag.gameObject.AddComponent<BelteMex.UI.WindowPopup>();
            UIScene.Wake(drag);
            Assert.Equal("off", bySprite.image.sprite.name);

            bySprite.Switch();
            byColour.Switch();
            byFrame.Switch();
            Assert.Equal("on", bySprite.image.sprite.name);
            Assert.Equal(byColour.ButtonColorSettings.OnColor.normalColor, byColour.button.colors.normalColor);
            // The frame fades in from the alpha of 0 set above. After 0.05 s it should be part
            // way, and after 0.2 s in total it should be fully opaque, so the fade lasts at most
            // 0.2 s.
            PlayerLoop.RunFor(0.05f);
            Assert.InRange(byFrame.FrameImage.color.a, 0.05f, 0.95f);
            PlayerLoop.RunFor(0.15f);
            Assert.Equal(1f, byFrame.FrameImage.color.a);
            // The expectation is that SwitchPopup leaves the popup closed and the switch off, and
            // that the off state sets the normal colour to 128/255 grey.
            byColour.SwitchPopup();
            Assert.False(popup.State || byColour.On);
            Assert.Equal(new Color(128 / 255f, 128 / 255f, 128 / 255f), byColour.button.colors.normalColor);

            // Index 7 with three sprites is expected to show the last sprite, "third", not 7 mod 3
            // = 1. IncreaseIndex then wraps from the last sprite to "off", and DecreaseIndex wraps
            // back.
            bySprite.Index = 7;
            Assert.Equal("third", bySprite.image.sprite.name);
            bySprite.IncreaseIndex();
            Assert.Equal("off", bySprite.image.sprite.name);
            bySprite.DecreaseIndex();
            Assert.Equal("third", bySprite.image.sprite.name);
        }

        [Fact]
        public void AnImageWithoutAButtonTakesItsStartValue()
        {
            var drag = UIScene.Begin();
            // This object has an Image but no Button; StartValue true should already show the "on"
            // sprite after Wake.
            var plain = UIScene.Add<Image>("Plain", drag.transform, 80, 80).gameObject.AddComponent<ButtonSwitch>();
            (plain.Images, plain.StartValue) = (new[] { Blank("off"), Blank("on") }, true);
            UIScene.Wake(drag);
            // With ?. a missing sprite gives a failed comparison instead of a
            // NullReferenceException.
            Assert.Equal("on", plain.image.sprite?.name);
        }
    }
}
