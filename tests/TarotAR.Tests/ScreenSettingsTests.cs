// ScreenSettings lists the resolutions scaled from the native one, marks the current one in its button
// group, changes the resolution and full screen, and picks a listed resolution from a drop-down.
using BelteMex.UnityUI;
using DalroRo.Standard;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class ScreenSettingsTests
    {
        [Fact]
        public void ResolutionsAreListedMarkedAndChosen()
        {
            // Screen state is static and shared by every test, so it is saved here and put back in
            // finally, whatever the assertions do.
            var (width, height, full, modes) = (Screen.width, Screen.height, Screen.fullScreen, Screen.resolutions);
            try
            {
                // The listed entries are scaled by Mul/Div from 1920x1080, the larger listed mode:
                // 1/1 gives 1920 X 1080 and 1/2 gives 960 X 540. The spaces around the X are
                // expected with AddSpace set.
                Screen.resolutions = new[] { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } };
                // The current 960x540 equals entry 1, so Wake marks button 1 on and leaves button
                // 0 off.
                Screen.SetResolution(960, 540, false);
                var drag = UIScene.Begin();
                var settings = drag.gameObject.AddComponent<ScreenSettings>();
                settings.AddSpace = true;
                settings.Buttons = UIScene.Rect("Sizes", drag.transform, 400, 200).gameObject.AddComponent<ButtonSelectEffect>();
                settings.Buttons.Buttons = new ButtonSelectEffect.ButtonData[2];
                settings.Resolutions = new ScreenSettings.ScreenSize[2];
                for (int i = 0; i < 2; i++)
                {
                    var button = UIScene.Add<Button>("Size" + i, settings.Buttons.transform, 200, 80, 0, 100 - 200 * i).gameObject.AddComponent<ButtonSwitch>();
                    button.Images = new Sprite[2];
                    settings.Buttons.Buttons[i] = new ButtonSelectEffect.ButtonData { Button = button };
                    settings.Resolutions[i] = new ScreenSettings.ScreenSize { Mul = 1, Div = i + 1, TextL = UIScene.Rect("Label", button.transform, 10, 10).gameObject.AddComponent<Text>() };
                    settings.Resolutions[i].TextL.raycastTarget = false;
                }
                UIScene.Wake(drag);
                Assert.Equal(("1920 X 1080", "960 X 540"), (settings.Resolutions[0].TextL.text, settings.Resolutions[1].TextL.text));
                Assert.Equal(1, settings.Buttons.CurrentIndex);
                Assert.True(settings.Buttons.Buttons[1].Button.On && !settings.Buttons.Buttons[0].Button.On);

                // Tapping button 0 selects it. SetResolution then applies its 1920x1080 and keeps
                // the window mode, so the screen is still not full screen.
                UIPointer.Tap(settings.Buttons.Buttons[0].Button.gameObject);
                settings.SetResolution();
                Assert.Equal((1920, 1080, false), (Screen.width, Screen.height, Screen.fullScreen));
                settings.FullScreenUp();
                Assert.True(Screen.fullScreen);

                var dropdown = UIScene.Add<Dropdown>("Modes", drag.transform, 10, 10);
                // Dropdown index 0 picks the first of Screen.resolutions, 1280x720, and keeps the
                // full screen set just before.
                dropdown.value = 0;
                settings.ChangeFixedResulution(dropdown);
                Assert.Equal((1280, 720, true), (Screen.width, Screen.height, Screen.fullScreen));
            }
            finally
            {
                Screen.SetResolution(width, height, full);
                Screen.resolutions = modes;
            }
        }
    }
}
