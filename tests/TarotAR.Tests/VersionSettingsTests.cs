// VersionSettings with the ArtitectureConfig resource: it lays out the close and full-screen buttons per
// platform, and its lock-out clears the scene and shows the SecurityMessage dialog, which counts down and
// goes back to the menu through the asset-bundle loader.
using BelteMex.AssetBundleLib;
using DalroRo.Standard;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// The dialog test brings in one GameObject per part it needs (a drag root, the
    /// ArtitectureConfig and SecurityMessage resources, an event system, a loader and a bundle
    /// object), since each one plays a part in the lock-out.
    /// </summary>
    public class VersionSettingsTests
    {
        /// <summary>
        /// Builds a named sprite over a fresh 40 by 20 texture; the tests identify sprites by name,
        /// and the dialog test reads the 40 by 20 size back as the info image's size.
        /// </summary>
        internal static Sprite Art(string name)
        {
            var sprite = Sprite.Create(new Texture2D(40, 20), new UnityEngine.Rect(0, 0, 40, 20), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        /// <summary>
        /// Creates the ArtitectureConfig prefab with its ArtitectureType set and registers it under
        /// that resource name; the caller can still change fields on the returned component before
        /// the lock-out reads them.
        /// </summary>
        internal static ArtitectureType Config(ArtitectureType.Artitecture type)
        {
            var config = GameObject.CreatePrefab("ArtitectureConfig").AddComponent<ArtitectureType>();
            config.Type = type;
            Resources.Register("ArtitectureConfig", config.gameObject);
            return config;
        }

        /// <summary>The SecurityMessage resource: the dialog with its texts, images and OK button.</summary>
        internal static SecurityMessageDialog Dialog()
        {
            var root = GameObject.CreatePrefab("SecurityMessage");
            root.AddComponent<RectTransform>();
            var dialog = root.AddComponent<SecurityMessageDialog>();
            dialog.WaitSecondsText = UIScene.Rect("Seconds", root.transform, 100, 40).gameObject.AddComponent<Text>();
            dialog.WebSiteFrame = UIScene.Rect("WebSite", root.transform, 300, 40);
            dialog.WebSiteText = UIScene.Rect("Address", dialog.WebSiteFrame, 100, 40).gameObject.AddComponent<Text>();
            dialog.InfoText = UIScene.Add<Image>("Info", root.transform, 10, 10);
            dialog.ButtonText = UIScene.Add<Image>("OKText", root.transform, 10, 10);
            dialog.OKButton = UIScene.Add<Button>("OK", root.transform, 100, 40);
            // Only two art slots are filled; the lock-out test's LogIn message in jp must select
            // Data[1].Info[1], the only sprite named jp_login.
            dialog.Data[1].Info[1] = Art("jp_login");
            dialog.Data[2].Info[0] = Art("en_verify");
            // Registered as a resource so the lock-out can find the dialog by the SecurityMessage
            // name.
            Resources.Register("SecurityMessage", root);
            return dialog;
        }

        [Fact]
        public void CloseAndFullScreenButtonsFollowThePlatform()
        {
            // Application.platform is shared static state, so the finally puts the real value back
            // whether or not an assertion fails.
            var platform = Application.platform;
            try
            {
                var drag = UIScene.Begin();
                var version = drag.gameObject.AddComponent<VersionSettings>();
                version.FullScreenButton = UIScene.Add<Button>("FullScreen", drag.transform, 128, 128);
                version.CloseButton = UIScene.Add<Button>("Close", drag.transform, 128, 128);
                (version.FullScreenSpriteHalf, version.FullScreenSpriteFull, version.CloseSpriteHalf, version.ReturnSpriteHalf) = (Art("fullHalf"), Art("full"), Art("closeHalf"), Art("returnHalf"));
                UIScene.Wake(drag);

                Application.platform = RuntimePlatform.WindowsPlayer;
                version.CheckVersion_Close_Fullscreen();
                // On a Windows player with no AssetBundleEncryptedData in the scene, the half
                // sprites are used and the close button goes from 128 by 128 to 128 by 60.
                Assert.Equal(("fullHalf", "closeHalf", new Vector2(128, 60)), (version.FullScreenButton.image.sprite.name, version.CloseButton.image.sprite.name, version.CloseButton.image.rectTransform.sizeDelta));
                // Once an AssetBundleEncryptedData object exists, the same call swaps the close
                // sprite for the return sprite.
                new GameObject("Bundle").AddComponent<AssetBundleEncryptedData>();
                version.CheckVersion_Close_Fullscreen();
                Assert.Equal("returnHalf", version.CloseButton.image.sprite.name);

                Application.platform = RuntimePlatform.WebGLPlayer;
                // On WebGL, with the bundle object destroyed at once, the full-screen button gets
                // the full sprite and the close button shrinks to zero size.
                Object.DestroyImmediate(GameObject.Find("Bundle"));
                version.CheckVersion_Close_Fullscreen();
                Assert.Equal(("full", Vector2.zero), (version.FullScreenButton.image.sprite.name, version.CloseButton.image.rectTransform.sizeDelta));
            }
            finally
            {
                Application.platform = platform;
            }
        }

        [Fact]
        public void LockOutClearsTheSceneAndTheDialogCountsDownBackToTheMenu()
        {
            var drag = UIScene.Begin();
            var config = Config(ArtitectureType.Artitecture.AssetBundle);
            (config.MessageType, config.WithButton, config.Seconds) = (SecurityMessageDialog.MessageType.LogIn, false, 2);
            Dialog();
            var version = drag.gameObject.AddComponent<VersionSettings>();
            var eventSystem = UIScene.Rect("EventSystem", drag.transform, 1, 1).gameObject.AddComponent<EventSystem>();
            var loader = UIScene.Rect("Loader", drag.transform, 1, 1).gameObject.AddComponent<AssetBundleLoader>();
            loader.MenuScene = "MainMenu";
            // The bundle object's SystemLanguage of jp, together with LogIn, picks the jp_login
            // art.
            new GameObject("Bundle").AddComponent<AssetBundleEncryptedData>().SystemLanguage = "jp";
            UIScene.Wake(drag);
            // The factory's MainMenuRoot object is the only sign the test has that the menu scene
            // was loaded.
            SceneManager.Register(7, "MainMenu", () => new GameObject("MainMenuRoot"));

            // DeleteAllObjects removes the VersionSettings and the drag's CustomSetting but leaves
            // the event system, loader and bundle object; Unity destroys objects at the end of a
            // frame, so the checks come after a Step.
            version.DeleteAllObjects();
            PlayerLoop.Step();
            Assert.True(version == null && drag.CustomSetting == null);
            Assert.True(eventSystem != null && loader != null && GameObject.Find("Bundle") != null);
            var dialog = Object.FindObjectOfType<SecurityMessageDialog>();
            // With WithButton false the OK button is inactive, and the info image takes its
            // sprite's size, 40 by 20.
            Assert.Equal(("jp_login", new Vector2(40, 20), false), (dialog.InfoText.sprite.name, dialog.InfoText.rectTransform.sizeDelta, dialog.OKButton.gameObject.activeSelf));
            Assert.Equal("2", dialog.WaitSecondsText.text);
            // After 1.1 s the count reads 1; another 1.5 s passes the two-second mark, and the
            // dialog goes to MainMenu through the loader.
            PlayerLoop.RunFor(1.1f);
            Assert.Equal("1", dialog.WaitSecondsText.text);
            PlayerLoop.RunFor(1.5f);
            Assert.NotNull(GameObject.Find("MainMenuRoot"));
        }
    }
}
