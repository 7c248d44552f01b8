// Issue 5: the AR scene's menus as the example builds them in scene 1: language list, privacy pages, sliding windows,
// the combination panel with its buttons and arrows, photo mode, going home, the website link.
// The downloaded cache is filled by copying the served files into DownloadCenter's layout (Android: persistentDataPath/Download).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// Each test loads scene 1 through SceneOne, drives it with simulated frames and taps on paths
    /// under ARCanvas, and then reads UI state back. PlayerLoop and Application are static, so the
    /// constructor and Dispose reset them around every test.
    /// </summary>
    public class Issue5MenuTests : IDisposable
    {
        /// <summary>
        /// A unique temp folder for each test instance. It holds the fake dataPath and
        /// persistentDataPath, and Dispose deletes it recursively.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "tarot-menus-" + Guid.NewGuid().ToString("N"));

        public Issue5MenuTests()
        {
            // A fixed step of 1/60 s with real-time pacing off means RunFor advances simulated
            // time without waiting on the wall clock, so fades and slides finish instantly in wall
            // time.
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
            Application.platform = RuntimePlatform.Android;
            Application.dataPath = Path.Combine(root, "Data");
            Application.persistentDataPath = Path.Combine(root, "PersistentData");
        }

        public void Dispose()
        {
            PlayerLoop.Reset();
            // CameraDevice.Instance is a shared singleton. The photo test leaves it active on the
            // front camera, so it is stopped and deinitialised after each test.
            CameraDevice.Instance.Stop();
            CameraDevice.Instance.Deinit();
            // The constructor never creates root, so the folder may be absent if nothing was
            // written.
            if (Directory.Exists(root)) Directory.Delete(root, true);
        }

        static string Cache => SceneOne.Cache;

        /// <summary>
        /// The callback is handed to SceneOne.Load. The arrow test uses it to write its own
        /// CombinationLanguage.json into the cache, and the scene then builds five buttons from
        /// that file.
        /// </summary>
        static void StartScene(int language = 0, Action beforeLoad = null) => SceneOne.Load(language, beforeLoad);

        /// <summary>
        /// GameObject.Find returns null for missing or inactive objects. Tests rely on this to
        /// check that Block, Next or Previous is hidden.
        /// </summary>
        static GameObject Find(string path) => GameObject.Find("ARCanvas/" + path);
        /// <summary>
        /// If the path is not found, Find returns null and the GetComponent call throws a
        /// NullReferenceException.
        /// </summary>
        static T Ui<T>(string path) where T : Component => Find(path).GetComponent<T>();
        static string Text(string path) => Ui<Text>(path).text;

        /// <summary>
        /// The test fails if UIPointer.Tap returns null for the object. Then thenRun seconds of
        /// frames follow, so fades and slides can progress before the caller asserts.
        /// </summary>
        static void Tap(string path, float thenRun = 0f)
        {
            Assert.NotNull(UIPointer.Tap(Find(path)));
            PlayerLoop.RunFor(thenRun);
        }

        static void ShowCard(string card)
        {
            // Single throws unless exactly one trackable has this name. After the card is marked
            // TRACKED, the loop waits up to 5 s for ServerTool_v2 to report it as ModelName, then
            // runs 0.6 s more before callers look for the combination menu.
            UnityEngine.Object.FindObjectsOfType<TrackableBehaviour>().Single(t => t.TrackableName == card).SetStatus(TrackableBehaviour.Status.TRACKED);
            Assert.True(PlayerLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<ServerTool_v2>().ModelName == card, 5f));
            PlayerLoop.RunFor(0.6f);
        }

        [Fact]
        public void ChoosingALanguageMarksItRefillsTheMenusAndFadesTheListOut()
        {
            // Language 0 is English here. Tapping Tw_Zh sets LanguageID to 1.
            StartScene(0);
            var list = Ui<CanvasGroup>("LanguageGroup");
            // One second after the menu button, the list's CanvasGroup is fully visible and takes
            // raycasts.
            Tap("MainUI/MenuBar/LanguageButton", 1f);
            Assert.Equal(1f, list.alpha);
            Assert.True(list.blocksRaycasts);
            // Choosing Tw_Zh moves the Mark image from English to Tw_Zh. It also refills the menu
            // label, help page text and picture, About title and privacy texts in the Tw_Zh font:
            // size 30 for the menu label and 26 for the privacy entry.
            Tap("LanguageGroup/Tw_Zh", 1f);

            Assert.Equal(1, GlobalSetting.LanguageID);
            Assert.False(Ui<Image>("LanguageGroup/English/Mark").enabled);
            Assert.True(Ui<Image>("LanguageGroup/Tw_Zh/Mark").enabled);
            var label = Ui<Text>("MainUI/MenuBar/HowToPlayButton/Label");
            Assert.Equal(("玩法說明", "Font_Tw_Zh", 30), (label.text, label.font.name, label.fontSize));
            Assert.Equal("點喇叭聽卡牌的故事。", Text("MainUI/HowToPlayWindow/Scroll/Content/Page1/Content"));
            Assert.Equal("guide2_Tw_Zh", Ui<Image>("MainUI/HowToPlayWindow/Scroll/Content/Page1/Picture").sprite.name);
            Assert.Equal("關於", Text("MainUI/AboutWindow/Title"));
            Assert.Equal("我們不保存任何個人資料。", Text("MainUI/PrivacyWindow/Main/Text"));
            Assert.Equal(("下載", 26), (Text("MainUI/PrivacyWindow/Main/Entry1/Label"), Ui<Text>("MainUI/PrivacyWindow/Main/Entry1/Label").fontSize));
            // Within the same second the list has faded out and stops blocking raycasts.
            Assert.Equal(0f, list.alpha);
            Assert.False(list.blocksRaycasts);

            // Close only fades the list out. The chosen language stays 1.
            Tap("MainUI/MenuBar/LanguageButton", 1f);
            Tap("LanguageGroup/Close", 1f);
            Assert.Equal(0f, list.alpha);
            Assert.Equal(1, GlobalSetting.LanguageID);
        }

        [Fact]
        public void PrivacyEntryFillsTheDetailPageAndBackClearsItWithCrossFades()
        {
            // Starts in language 1, so the detail page fills in the Tw_Zh font.
            StartScene(1);
            // CG holds two page groups. Index 0 is the main page and index 1 is the detail page,
            // going by the asserts below.
            var pages = Ui<PrivacySubUI>("MainUI/PrivacyWindow").CG;
            Tap("MainUI/MenuBar/PrivacyButton", 0.6f);
            Tap("MainUI/PrivacyWindow/Main/Entry0", 0.2f);
            // 0.2 s after Entry0 is tapped, the main page is partway through fading out.
            Assert.True(pages[0].alpha > 0f && pages[0].alpha < 1f);
            PlayerLoop.RunFor(1f);

            // After the fade, only the detail page is visible and takes raycasts. Entry0's title
            // and lines are shown at size 24.
            Assert.Equal((0f, false, 1f, true), (pages[0].alpha, pages[0].blocksRaycasts, pages[1].alpha, pages[1].blocksRaycasts));
            Assert.Equal("相機", Text("MainUI/PrivacyWindow/Detail/Title"));
            var line = Ui<Text>("MainUI/PrivacyWindow/Detail/Scroll/Content/Line1");
            Assert.Equal(("影像不會離開裝置。", 24, "Font_Tw_Zh"), (line.text, line.fontSize, line.font.name));

            // Back reverses the cross fade and empties the detail text. Line0 and Line1 joined
            // together must be an empty string.
            Tap("MainUI/PrivacyWindow/Detail/Back", 1f);
            Assert.Equal((1f, true, 0f, false), (pages[0].alpha, pages[0].blocksRaycasts, pages[1].alpha, pages[1].blocksRaycasts));
            Assert.Equal("", Text("MainUI/PrivacyWindow/Detail/Scroll/Content/Line0") + line.text);
        }

        [Fact]
        public void WindowsSlideOneAtATimeRaiseTheirEventsAndScrollTheirTextBack()
        {
            StartScene();
            // In AR_windowsChange, MovRange[0] is the open position and MovRange[1] the hidden
            // one, going by these asserts. A closed window rests at MovRange[1].
            var howTo = Ui<AR_windowsChange>("MainUI/HowToPlayWindow");
            var about = Ui<AR_windowsChange>("MainUI/AboutWindow");
            var events = new List<string>();
            howTo.OpenEvent.AddListener(() => events.Add("howto open"));
            howTo.CloseEvent.AddListener(() => events.Add("howto close"));
            about.OpenEvent.AddListener(() => events.Add("about open"));
            Assert.Equal(about.MovRange[1], about.transform.localPosition);

            // The text is scrolled away first, to show that opening the window returns it to zero.
            howTo.Scroll_Text.localPosition = new Vector3(0, 700, 0);
            Tap("MainUI/MenuBar/HowToPlayButton", 0.2f);
            // 0.2 s in, the window is between its hidden x and 0, and no open event has fired yet.
            // OpenEvent only comes once the slide ends.
            Assert.True(howTo.transform.localPosition.x > howTo.MovRange[1].x && howTo.transform.localPosition.x < 0f);
            Assert.Empty(events);
            PlayerLoop.RunFor(0.6f);
            Assert.Equal(howTo.MovRange[0], howTo.transform.localPosition);
            Assert.True(howTo.UseImage.enabled);
            Assert.Equal(Vector3.zero, howTo.Scroll_Text.localPosition);

            // Opening About while HowTo is open slides HowTo back first. The events arrive as
            // howto open, howto close, about open, and HowTo's UseImage is switched off.
            Tap("MainUI/MenuBar/AboutButton", 0.8f);
            Assert.Equal(howTo.MovRange[1], howTo.transform.localPosition);
            Assert.Equal(about.MovRange[0], about.transform.localPosition);
            Assert.False(howTo.UseImage.enabled);
            Assert.Equal(new[] { "howto open", "howto close", "about open" }, events);

            // CloseWindows called directly, without a button, returns About to MovRange[1] with Op
            // and UseImage both false.
            about.CloseWindows();
            PlayerLoop.RunFor(0.8f);
            Assert.Equal((about.MovRange[1], false, false), (about.transform.localPosition, about.Op, about.UseImage.enabled));
        }

        [Fact]
        public void CombinationModeFillsTheCardsButtonsAndAButtonShowsItsDetails()
        {
            StartScene();
            var more = UnityEngine.Object.FindObjectOfType<MoreScript>();
            // The combination Block only appears after a card is tracked.
            Assert.Null(Find("MainUI/CombinationMenu/Block"));
            ShowCard("TP01");
            // Tab slides Block to MoveRange[0]. Picking a mode slides it on to MoveRange[1] and
            // raises SwitchEndEvent once.
            Tap("MainUI/CombinationMenu/Block/Tab", 0.6f);
            Assert.Equal(more.MoveRange[0], more.Block.anchoredPosition);
            int switched = 0;
            more.SwitchEndEvent.AddListener(() => switched++);
            Tap("MainUI/CombinationMenu/Block/MainGodCombin", 1f);
            Assert.Equal(1, switched);

            Assert.Equal(more.MoveRange[1], more.Block.anchoredPosition);
            Assert.Equal("Main god combinations", more.Title.text);
            // CVG is the combination view and MainCVG the main UI. The view shows, and the main UI
            // stops taking raycasts.
            Assert.Equal((1f, true, false), (more.CVG.alpha, more.CVG.blocksRaycasts, more.MainCVG.blocksRaycasts));
            // TP01's main god mode activates two buttons named card plus "in" plus partner. Before
            // any tap, CopyMoreCenter shows the first partner, TP02.
            Assert.Equal(new[] { "TP01inTP02", "TP01inTM01" }, more.MoreBtnList.Where(b => b.gameObject.activeSelf).Select(b => b.name));
            Assert.Equal(2, more.CopyMoreCenter.MoreButtonList.Count);
            Assert.Equal(("TP02", "Star and River"), (more.CopyMoreCenter.MainImage.sprite.name, more.CopyMoreCenter.RightText.text));
            // Two buttons fit in the row, so no Next arrow is created.
            Assert.Null(Find("CombinationView/CombinGroup/Next"));

            // The tapped button shows TM01 with aid_2: left text in Tw_Zh, right text and content
            // in English at size 24, and the left colour from ColorStr[2]. Only the tapped button
            // takes the selected sprite.
            Tap("CombinationView/CombinGroup/Row/Buttons/TP01inTM01");
            var center = more.CopyMoreCenter;
            Assert.Equal(("TM01", "aid_2"), (center.MainImage.sprite.name, center.Aid.sprite.name));
            Assert.Equal(("星與月", "Star and Moon", "A wish meets a dream.", 24), (center.LeftText.text, center.RightText.text, center.Content.text, center.Content.fontSize));
            Assert.Equal(center.ColorStr[2], center.LeftText.color);
            Assert.Equal(new[] { "combination_button", "combination_button_selected" }, more.MoreBtnList.Take(2).Select(b => b.BtnImage.sprite.name));

            // Back hides the view and gives raycasts back to the main UI. It also empties
            // CopyMoreCenter's list and deactivates every MoreBtnList button, so the next mode
            // starts clean.
            Tap("CombinationView/Back", 1f);
            Assert.Equal((0f, false, true), (more.CVG.alpha, more.CVG.blocksRaycasts, more.MainCVG.blocksRaycasts));
            Assert.Empty(center.MoreButtonList);
            Assert.DoesNotContain(more.MoreBtnList, b => b.gameObject.activeSelf);

            Tap("MainUI/CombinationMenu/Block/Tab", 0.6f);
            // For TP01 the dinosaur mode's first button shows its LostGroup, not its CombinGroup.
            Tap("MainUI/CombinationMenu/Block/DinosaurCombin", 1f);
            Assert.Equal("Dinosaur combinations", more.Title.text);
            Assert.True(more.MoreBtnList[0].LostGroup.activeSelf);
            Assert.False(more.MoreBtnList[0].CombinGroup.activeSelf);
        }

        [Fact]
        public void AModeTappedTwiceBuildsItsButtonsOnce()
        {
            StartScene();
            var more = UnityEngine.Object.FindObjectOfType<MoreScript>();
            ShowCard("TP01");
            Tap("MainUI/CombinationMenu/Block/Tab", 0.6f);
            // The second tap comes 0.3 s after the first, well before the switch's usual one
            // second. The row must still hold two buttons, not a doubled set.
            Tap("MainUI/CombinationMenu/Block/MainGodCombin", 0.3f);
            Tap("MainUI/CombinationMenu/Block/MainGodCombin", 1f);
            Assert.Equal(2, more.CopyMoreCenter.MoreButtonList.Count);
            Assert.Null(Find("CombinationView/CombinGroup/Next"));
        }

        [Fact]
        public void HeldArrowsPageTheButtonRowAndShowOnlyWhereTheyCanMove()
        {
            // Five entries keyed "1" to "5", with Numbers "01" to "05" and English titles T1 to
            // T5. That is more than the row shows at once, so the arrows appear.
            string items = string.Join(",", Enumerable.Range(1, 5).Select(n =>
                "\"" + n + "\": {\"Number\": \"0" + n + "\", \"Ad_ID\": 0, \"Type\": \"TP\", \"English\": {\"Title\": \"T" + n + "\", \"Content\": \"C\"}, \"Tw_Zh\": {\"Title\": \"t\", \"Content\": \"c\"}}"));
            // The cached CombinationLanguage.json is replaced before the scene loads. TP01 becomes
            // the only card, with one mode and an English content size of 24.
            StartScene(0, () => File.WriteAllText(Path.Combine(Cache, "Language", "CombinationLanguage.json"),
                "{\"CombinationList\": {\"TP01\": {\"MainGodCombin\": {" + items + "}}}, \"TextInfo\": {\"ContentSize\": {\"English\": 24}}}"));
            ShowCard("TP01");
            Tap("MainUI/CombinationMenu/Block/Tab", 0.6f);
            Tap("MainUI/CombinationMenu/Block/MainGodCombin", 1f);
            var row = Ui<ScrollRect>("CombinationView/CombinGroup/Row");
            // The row starts at position 0, so only Next exists.
            Assert.Equal(0f, row.horizontalNormalizedPosition);
            Assert.True(Find("CombinationView/CombinGroup/Next") != null);
            Assert.Null(Find("CombinationView/CombinGroup/Previous"));

            // After holding Next for 0.05 s the row is partway along. After 1.5 s more it sits at
            // 1, the far end, where Next is removed and Previous appears.
            UIPointer.Down(Find("CombinationView/CombinGroup/Next"));
            PlayerLoop.RunFor(0.05f);
            float early = row.horizontalNormalizedPosition;
            Assert.True(early > 0f && early < 0.5f);
            PlayerLoop.RunFor(1.5f); // each held frame steps a fifth of the row toward the end
            UIPointer.Up();
            PlayerLoop.RunFor(0.5f);
            Assert.Equal(1f, row.horizontalNormalizedPosition);
            Assert.Null(Find("CombinationView/CombinGroup/Next"));
            Assert.True(Find("CombinationView/CombinGroup/Previous") != null);

            // A 0.1 s hold on Previous leaves the row between the ends, where both arrows exist.
            UIPointer.Down(Find("CombinationView/CombinGroup/Previous"));
            PlayerLoop.RunFor(0.1f);
            UIPointer.Up();
            PlayerLoop.RunFor(0.5f);
            float middle = row.horizontalNormalizedPosition;
            Assert.True(middle > 0f && middle < 1f);
            Assert.True(Find("CombinationView/CombinGroup/Next") != null && Find("CombinationView/CombinGroup/Previous") != null);
        }

        [Fact]
        public void PhotoModeSwitchesTheCameraAndSavesAPhotoWithAPreviewFlash()
        {
            StartScene();
            var photo = UnityEngine.Object.FindObjectOfType<PhotoModeScript>();
            Tap("MainUI/MenuBar/PhotoButton", 1f);
            // PhotoButton shows PhotoGroup, and MainGroup stops taking raycasts.
            Assert.Equal((1f, true, false), (photo.PhotoGroup.alpha, photo.PhotoGroup.blocksRaycasts, photo.MainGroup.blocksRaycasts));

            // Within 0.2 s of CameraSwitch, the tip group starts fading in with the front-camera
            // message. After 0.5 s more, the bar sits at BarPos[1] in BarColor[1], and the Vuforia
            // camera is front-facing, active, and can be switched again.
            Tap("PhotoUI/CameraSwitch", 0.2f);
            Assert.Equal("Front camera: photos only", photo.Message.text);
            Assert.True(photo.TipGroup.alpha > 0f);
            PlayerLoop.RunFor(0.5f);
            Assert.Equal(photo.BarPos[1], photo.BarIndex.localPosition);
            Assert.True(photo.BarColor[1] == photo.CameraBar.color);
            Assert.Equal((CameraDevice.CameraDirection.CAMERA_FRONT, true), (CameraDevice.Instance.GetCameraDirection(), CameraDevice.Instance.IsActive()));
            Assert.True(photo.PhotoSwitchBtn.interactable);

            // Shutter shows a 1050×1890 preview and writes exactly one file to
            // persistentDataPath/Gallery. The file name is a fixed prefix plus today's date in
            // yyyy-MM-dd. The preview is gone after 2 s.
            Tap("PhotoUI/Shutter", 0.5f);
            Assert.True(photo.ShowPhotoGroup.alpha > 0.5f && photo.ShowPhotoGroup.blocksRaycasts);
            Assert.Equal(new Vector2(1050, 1890), photo.ShowPhoto.rectTransform.sizeDelta);
            string saved = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Gallery")).Single();
            Assert.StartsWith("SolmeBexTarotAR_" + DateTime.Now.ToString("yyyy-MM-dd"), Path.GetFileName(saved));
            PlayerLoop.RunFor(2f);
            Assert.Equal((0f, false), (photo.ShowPhotoGroup.alpha, photo.ShowPhotoGroup.blocksRaycasts));

            // Return reverses PhotoButton: PhotoGroup hides and the main UI takes raycasts again.
            Tap("PhotoUI/Return", 1f);
            Assert.Equal((0f, false, true), (photo.PhotoGroup.alpha, photo.PhotoGroup.blocksRaycasts, photo.MainGroup.blocksRaycasts));
        }

        [Fact]
        public void HomeUnloadsTheCardBundlesAndLoadsTheLoadingSceneUnderTheCover()
        {
            StartScene();
            ShowCard("TP01");
            // Once TP01 is tracked, its loader's AssetTool holds the bundle asset.
            var loader = GameObject.Find("ImageTarget_TP01/Loader_TP01").GetComponent<AssetTool>();
            Assert.NotNull(loader.Asset);
            var cover = UnityEngine.Object.FindObjectOfType<ReturnScene>().cover;
            // OneLoad is cleared so the test can see Home set it back to true.
            GlobalSetting.OneLoad = false;

            // 0.3 s after Home, the asset is released and the cover is fading in while blocking
            // raycasts. The loop then runs until build index 0 is the active scene, for at most 5
            // s.
            Tap("MainUI/MenuBar/HomeButton", 0.3f);
            Assert.Null(loader.Asset);
            Assert.True(cover.CG.alpha > 0f && cover.CG.alpha < 1f && cover.CG.blocksRaycasts);
            Assert.True(PlayerLoop.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 0, 5f));
            Assert.True(GlobalSetting.OneLoad);
        }

        [Fact]
        public void WebsiteButtonOpensItsAddress()
        {
            StartScene();
            // OpenedURLs keeps every opened address, so it is cleared first. The tap must add
            // exactly one.
            Application.OpenedURLs.Clear();
            Tap("MainUI/MenuBar/WebsiteButton");
            Assert.Equal(new[] { "https://www.example.com/tarot-ar" }, Application.OpenedURLs);
        }
    }
}
