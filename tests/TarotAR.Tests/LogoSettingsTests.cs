// LogoSettings shows the configured logo from the EVVAVEXLogo resources: in an asset-bundle build the
// configuration's index, else its own; the menu's logo image is found by its path when none is set.
using DalroRo.Standard;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class LogoSettingsTests
    {
        [Fact]
        public void ConfiguredLogoIsShown()
        {
            PlayerLoop.Reset();
            VersionSettingsTests.Config(ArtitectureType.Artitecture.AssetBundle).LogoIndex = 2;
            foreach (var name in new[] { "LOGO_red", "LOGO_blue", "Banner" })
                Resources.Register("EVVAVEXLogo/" + name, VersionSettingsTests.Art(name));
            var button = new GameObject("MenuPanel");
            var image = UIScene.Add<Image>("Button", UIScene.Rect("Collapse", UIScene.Rect("MainMenu", UIScene.Rect("RightMenu", button.transform, 1, 1), 1, 1), 1, 1), 60, 60);
            new GameObject("Logo").AddComponent<LogoSettings>();
            PlayerLoop.Step();
            Assert.Equal("LOGO_blue", image.sprite.name);

            var own = new GameObject("OwnLogo").AddComponent<LogoSettings>();
            (own.LogoImage, own.LogoIndex) = (UIScene.Add<Image>("Own", null, 60, 60), 1);
            VersionSettingsTests.Config(ArtitectureType.Artitecture.Independent).LogoIndex = 2;
            PlayerLoop.Step();
            Assert.Equal("LOGO_red", own.LogoImage.sprite.name);
        }
    }
}
