// Issue 4: scene 1 (the AR scene) as the example builds it: cards shown to and hidden from the camera,
// the card's model, texts and narration, the paged card guide, the ten-stars panel, the AR camera.
// The downloaded cache is filled by copying the served files into DownloadCenter's layout.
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
    /// Each test loads scene 1 on its own with a filled cache in a private temporary root; no
    /// fixture is shared.
    /// </summary>
    public class Issue4ARSceneTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "tarot-ar-" + Guid.NewGuid().ToString("N"));
        readonly List<string> logs = new List<string>();

        /// <summary>
        /// Pacing is off, so RunFor and RunUntil advance simulated time without real waiting.
        /// </summary>
        public Issue4ARSceneTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
            Application.platform = RuntimePlatform.Android;
            Application.dataPath = Path.Combine(root, "Data");
            Application.persistentDataPath = Path.Combine(root, "PersistentData");
            Debug.OnLog += logs.Add;
        }

        /// <summary>
        /// The camera is stopped because the AR camera test starts it and the singleton outlives
        /// the test.
        /// </summary>
        public void Dispose()
        {
            Debug.OnLog -= logs.Add;
            PlayerLoop.Reset();
            Vuforia.CameraDevice.Instance.Stop();
            if (Directory.Exists(root)) Directory.Delete(root, true);
        }

        /// <summary>Loads scene 1 as the example registers it, in the given language, with a filled cache.</summary>
        static ServerTool_v2 StartScene(int language = 0)
        {
            // The returned tool is whichever ServerTool_v2 the lookup finds after the load.
            SceneOne.Load(language);
            return UnityEngine.Object.FindObjectOfType<ServerTool_v2>();
        }

        /// <summary>
        /// Single throws unless exactly one trackable has this name. Shown maps to TRACKED, hidden
        /// to NOT_FOUND.
        /// </summary>
        static void Card(string card, bool shown)
        {
            UnityEngine.Object.FindObjectsOfType<TrackableBehaviour>().Single(t => t.TrackableName == card)
                .SetStatus(shown ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);
        }

        static AssetTool Loader(string card) => GameObject.Find("ImageTarget_" + card + "/Loader_" + card).GetComponent<AssetTool>();
        static T Ui<T>(string path) where T : Component => GameObject.Find("ARCanvas/" + path).GetComponent<T>();
        /// <summary>
        /// Unlike the loading tests' Tap, this one does not assert on what UIPointer.Tap returns.
        /// </summary>
        static void Tap(string path) => UIPointer.Tap(GameObject.Find("ARCanvas/" + path));

        /// <summary>
        /// The helper waits up to 5 s for the loader's model, then gives 0.6 s more, the same
        /// margin the tests allow for panel tweens.
        /// </summary>
        static GameObject ShowAndLoad(string card)
        {
            Card(card, true);
            Assert.True(PlayerLoop.RunUntil(() => Loader(card).SceneModel != null, 5f));
            PlayerLoop.RunFor(0.6f);
            return Loader(card).SceneModel;
        }

        [Fact]
        public void TrackableHandlerSwitchesRenderersAndCollidersAndRaisesItsEvents()
        {
            StartScene();
            GameObject model = ShowAndLoad("TP01");
            Card("TP01", false);
            Assert.False(model.GetComponent<MeshRenderer>().enabled);
            Assert.False(model.GetComponent<BoxCollider>().enabled);
            // Losing the card also scales the image target to zero; finding it again restores
            // scale one.
            Assert.Equal(Vector3.zero, GameObject.Find("ImageTarget_TP01").transform.localScale);
            Card("TP01", true);
            Assert.True(model.GetComponent<MeshRenderer>().enabled && model.GetComponent<BoxCollider>().enabled);
            Assert.Equal(Vector3.one, GameObject.Find("ImageTarget_TP01").transform.localScale);
            Assert.Equal(new[] { "Trackable TP01 found", "Trackable TP01 lost", "Trackable TP01 found" }, logs.Where(l => l.StartsWith("Trackable")));
        }

        [Fact]
        public void ShownCardLoadsPosesAndShowsItsModelReusesItAndEvictsTheOldest()
        {
            ServerTool_v2 tool = StartScene();
            GameObject tp01 = ShowAndLoad("TP01");
            Assert.Equal("TP01(Clone)", tp01.name);
            Assert.Same(Loader("TP01").transform, tp01.transform.parent);
            // The model sits under its loader at height 0.1, turned 180° about y, at scale 0.3.
            Assert.Equal((new Vector3(0f, 0.1f, 0f), 180f, new Vector3(0.3f, 0.3f, 0.3f)),
                (tp01.transform.localPosition, tp01.transform.localEulerAngles.y, tp01.transform.localScale));
            Assert.Equal("TP01_VoiceEN.mp3", Loader("TP01").VoiceAsset.name);
            Assert.Equal(("TP", 1, "TP01"), (tool.nowTag, tool.nowID, tool.ModelName));
            Assert.Equal(Vector3.one, Ui<RectTransform>("CardPanel/Info").localScale);
            Assert.Equal("The Star Seeker follows a light only she can see.", Ui<Text>("CardPanel/Info/Content").text);
            // In English (language 0) the Represent slot stays empty.
            Assert.Equal("", Ui<Text>("CardPanel/Info/Represent").text);

            Card("TP01", false);
            PlayerLoop.RunFor(0.6f);
            Assert.Equal(Vector3.zero, Ui<RectTransform>("CardPanel/Info").localScale);

            // Showing TP02 shrinks TP01's model to zero instead of destroying it.
            ShowAndLoad("TP02");
            Assert.Equal(Vector3.zero, tp01.transform.localScale);
            Card("TP01", true);
            // One step is enough to bring back the same TP01 instance at full scale, while TP02's
            // model shrinks.
            PlayerLoop.Step();
            Assert.Same(tp01, Loader("TP01").SceneModel);
            Assert.Equal(new Vector3(0.3f, 0.3f, 0.3f), tp01.transform.localScale);
            Assert.Equal(Vector3.zero, Loader("TP02").SceneModel.transform.localScale);

            ShowAndLoad("TM01");
            // A third model evicts the oldest. TP01's model is destroyed (Unity's == null), and
            // AssetList keeps TP02 and TM01 in that order.
            Assert.True(tp01 == null);
            Assert.Null(Loader("TP01").SceneModel);
            Assert.Equal(new[] { Loader("TP02"), Loader("TM01") }, tool.AssetList);
        }

        [Fact]
        public void LoadingALoaderAgainReportsTheNewLoadAndUnloadsTheOldBundle()
        {
            StartScene();
            ShowAndLoad("TP01");
            AssetTool loader = Loader("TP01");
            AssetBundle old = loader.Asset;
            // The voice file is deleted before the loader runs AssetFile again. Half a second
            // later WaitLoader is false, the old bundle is unloaded (== null), and a new one holds
            // the model.
            File.Delete(Path.Combine(SceneOne.Cache, "Audio", "TP01_VoiceEN.mp3"));
            loader.AssetFile();
            PlayerLoop.RunFor(0.5f);
            Assert.False(loader.WaitLoader());
            Assert.True(old == null && loader.Asset != null);
            Assert.Equal("TP01", loader.ModelAsset.name);
        }

        [Fact]
        public void CardTextsComeFromCharacterLanguageInTheCurrentLanguage()
        {
            StartScene(language: 1);
            ShowAndLoad("TM01");
            Text[] slots = new[] { "LeftTitle", "RightTitle", "Represent", "GreatPerson", "Content" }.Select(n => Ui<Text>("CardPanel/Info/" + n)).ToArray();
            // In language 1, the slots read from left title to content. LeftTitle keeps
            // Font_English while the others take Font_Tw_Zh.
            Assert.Equal(new[] { "織月者", "The Moon Weaver", "象徵：夢想", "人物：說書人", "織月者把銀線織成夢。" }, slots.Select(t => t.text));
            Assert.Equal(new[] { "Font_English", "Font_Tw_Zh", "Font_Tw_Zh", "Font_Tw_Zh", "Font_Tw_Zh" }, slots.Select(t => t.font.name));
            Color aid2 = new Color(0.8f, 0.6f, 1f, 1f);
            // The titles and GreatPerson take the aid colour; Represent and Content stay white.
            Assert.Equal(new[] { aid2, aid2, Color.white, aid2, Color.white }, slots.Select(t => t.color));
            Assert.Equal(aid2, slots[0].GetComponent<Outline>().effectColor);
            Assert.Equal(new Vector2(0, 330), slots[1].rectTransform.anchoredPosition);
            Assert.Equal("Aid_TW_2", Ui<Image>("CardPanel/Info/Aid").sprite.name);
        }

        [Fact]
        public void NarrationButtonPlaysAndStopsWithItsTweenAndNoticesTheEnd()
        {
            StartScene();
            ShowAndLoad("TP01");
            var button = Ui<Button>("CardPanel/Info/Narration");
            var source = button.GetComponent<AudioSource>();
            Tap("CardPanel/Info/Narration");
            // The button is disabled as soon as it is pressed and enabled again once its tween
            // ends.
            Assert.False(button.enabled);
            PlayerLoop.RunFor(0.6f);
            Assert.True(source.isPlaying);
            Assert.Equal(("TP01_VoiceEN.mp3", "Icon_Speaker", true), (source.clip.name, Ui<Image>("CardPanel/Info/Narration/Icon").sprite.name, button.enabled));
            // After the 3 s clip ends, the icon returns to Icon_Play, so the end of playback is
            // noticed without a press.
            PlayerLoop.RunFor(3.5f); // the 3 s clip ends, the button tweens back
            Assert.False(source.isPlaying);
            Assert.Equal("Icon_Play", Ui<Image>("CardPanel/Info/Narration/Icon").sprite.name);
            Tap("CardPanel/Info/Narration");
            PlayerLoop.RunFor(0.6f);
            Assert.True(source.isPlaying);
            // A press during playback stops it and restores the play icon.
            Tap("CardPanel/Info/Narration");
            PlayerLoop.RunFor(0.6f);
            Assert.False(source.isPlaying);
            Assert.Equal("Icon_Play", Ui<Image>("CardPanel/Info/Narration/Icon").sprite.name);
        }

        [Fact]
        public void NarrationStartedByAutoPlayStopsOnTheNextPress()
        {
            StartScene();
            ShowAndLoad("TP01");
            var source = Ui<AudioSource>("CardPanel/Info/Narration");
            // Playback started by AutoPlayAudio is stopped by the first press, not restarted.
            Ui<SetAuido>("CardPanel/Info/Narration").AutoPlayAudio();
            Tap("CardPanel/Info/Narration");
            PlayerLoop.RunFor(0.6f);
            Assert.False(source.isPlaying);
        }

        [Fact]
        public void TransitionsMoveMixedRectAndPlainObjectsToTheirOwnPositions()
        {
            var plain = new GameObject("Plain").transform;
            var rect = new GameObject("Rect").AddComponent<RectTransform>();
            var transitions = new GameObject("Panel").AddComponent<UITransitions>();
            transitions.TweenTime = 0.2f;
            // The plain object moves by localPosition through MovRange; the rect object moves by
            // anchoredPosition through MovRange2D.
            transitions.EffectObj = new[]
            {
                new UITransitions.ObjEffectInfo { OnMov = true, Obj = plain, MovRange = new[] { Vector3.zero, new Vector3(0, 100, 0) } },
                new UITransitions.ObjEffectInfo { OnMov = true, OnRect = true, RectObj = rect, MovRange2D = new[] { new Vector2(0, -50), new Vector2(0, 50) } },
            };
            // One step lets the component start before SetUIBool(true). The 0.5 s run exceeds
            // TweenTime (0.2), so both end at their second range entry.
            PlayerLoop.Step();
            transitions.SetUIBool(true);
            PlayerLoop.RunFor(0.5f);
            Assert.Equal((new Vector3(0, 100, 0), new Vector2(0, 50)), (plain.localPosition, rect.anchoredPosition));
        }

        [Fact]
        public void GuidePagesSnapOnDragAndButtonsAndAPageChangeStopsItsNarration()
        {
            StartScene();
            Tap("GuideButton");
            PlayerLoop.RunFor(0.6f);
            var scroll = Ui<ScrollRect>("GuidePanel/Window/Scroll");
            // The dots read "o" for a dot at alpha 1 and "." otherwise; with three pages, ".o."
            // means the middle page.
            Func<string> dots = () => string.Concat(Enumerable.Range(0, 3).Select(i => Ui<Image>("GuidePanel/Window/Dots/Dot" + i).color.a == 1f ? "o" : "."));

            // A short drag of -200 snaps to the middle page, normalized position 0.5, with both
            // Back and Next enabled.
            UIPointer.Drag(GameObject.Find("ARCanvas/GuidePanel/Window/Scroll"), new Vector2(-200, 0), 5);
            PlayerLoop.RunFor(3f);
            Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 3);
            Assert.Equal((".o.", true, true), (dots(), Ui<Button>("GuidePanel/Window/Back").interactable, Ui<Button>("GuidePanel/Window/Next").interactable));

            Tap("GuidePanel/Window/Scroll/Pages/Page_TP02/Narration");
            PlayerLoop.RunFor(0.6f);
            var voice = Ui<AudioSource>("GuidePanel/Window/Scroll/Pages/Page_TP02/Narration");
            Assert.Equal(("TP02_VoiceEN.mp3", true), (voice.clip.name, voice.isPlaying));

            // Next moves to the last page (1.0), disables Next, and stops the page narration that
            // was playing.
            Tap("GuidePanel/Window/Next");
            PlayerLoop.RunFor(3f);
            Assert.Equal(1f, scroll.horizontalNormalizedPosition, 3);
            Assert.Equal(("..o", false), (dots(), Ui<Button>("GuidePanel/Window/Next").interactable));
            Assert.False(voice.isPlaying);
            Assert.Equal("Icon_Play", Ui<Image>("GuidePanel/Window/Scroll/Pages/Page_TP02/Narration/Icon").sprite.name);

            // A dot tap jumps at once, with no frames run: position 0 and Back disabled.
            Tap("GuidePanel/Window/Dots/Dot0");
            Assert.Equal((0f, "o..", false), (scroll.horizontalNormalizedPosition, dots(), Ui<Button>("GuidePanel/Window/Back").interactable));

            // A drag from the middle page to the end: the last page is the current one for Next and Back too.
            Tap("GuidePanel/Window/Dots/Dot1");
            // A long drag from the middle page lands on the last page at once. Back from there
            // returns to 0.5, so the dragged-to page counts as current.
            UIPointer.Drag(GameObject.Find("ARCanvas/GuidePanel/Window/Scroll"), new Vector2(-3000, 0), 5);
            Assert.Equal((1f, "..o", false), (scroll.horizontalNormalizedPosition, dots(), Ui<Button>("GuidePanel/Window/Next").interactable));
            Tap("GuidePanel/Window/Back");
            PlayerLoop.RunFor(3f);
            Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 3);
        }

        [Fact]
        public void TenStarsPanelAndSceneTextsTakeTheCurrentLanguage()
        {
            StartScene(language: 1);
            Tap("TenStarsButton");
            PlayerLoop.RunFor(0.6f);
            Assert.Equal(Vector3.one, Ui<RectTransform>("TenStarsPanel/Window").localScale);
            // In language 1, the second star's Chinese title, English title, content, font and ad
            // sprite are all chosen.
            Assert.Equal(("天狼星", "Sirius", "它是夜空中最亮的星。", "Font_Tw_Zh", "StarAd_TW_2"),
                (Ui<Text>("TenStarsPanel/Window/Star2/LeftTitle").text, Ui<Text>("TenStarsPanel/Window/Star2/RightTitle").text,
                 Ui<Text>("TenStarsPanel/Window/Star2/Content").text, Ui<Text>("TenStarsPanel/Window/Star2/Content").font.name,
                 Ui<Image>("TenStarsPanel/Window/Star2/Ad").sprite.name));
            var title = Ui<Text>("TenStarsPanel/Window/Title");
            Assert.Equal(("十顆星", "Font_Tw_Zh", 52), (title.text, title.font.name, title.fontSize));
            Assert.Equal("將塔羅卡對準鏡頭", Ui<Text>("ScanHint").text);
        }

        [Fact]
        public void ARCameraStopsWhileTheGuideIsOpenAndStartsAgain()
        {
            StartScene();
            // The camera is started by hand. Opening the guide stops it, stops the card narration
            // and disables that button; closing the guide starts it again.
            Vuforia.CameraDevice.Instance.Init(Vuforia.CameraDevice.CameraDirection.CAMERA_BACK);
            Vuforia.CameraDevice.Instance.Start();
            ShowAndLoad("TP01");
            Tap("CardPanel/Info/Narration");
            PlayerLoop.RunFor(0.6f);
            Tap("GuideButton");
            Assert.False(Vuforia.CameraDevice.Instance.IsActive());
            Assert.False(Ui<AudioSource>("CardPanel/Info/Narration").isPlaying);
            Assert.False(Ui<Button>("CardPanel/Info/Narration").enabled);
            PlayerLoop.RunFor(0.6f);
            Tap("GuideButton");
            Assert.True(Vuforia.CameraDevice.Instance.IsActive());
        }

        [Fact]
        public void PanelOpensAndClosesWithItsButtonBlockedDuringTheTween()
        {
            StartScene();
            var window = Ui<RectTransform>("GuidePanel/Window");
            var icon = Ui<Image>("GuideButton/Icon");
            Assert.Equal(Vector3.zero, window.localScale);
            Tap("GuideButton");
            // While the open tween runs, the button's EventTrigger is disabled, so the second tap
            // does nothing.
            Assert.False(Ui<EventTrigger>("GuideButton").enabled);
            Tap("GuideButton");
            PlayerLoop.RunFor(0.6f);
            // When open, the window is at scale one, the icon is hidden and IconClose is shown.
            Assert.Equal((Vector3.one, 0f, 1f), (window.localScale, icon.color.a, Ui<Image>("GuideButton/IconClose").color.a));
            Assert.True(Ui<EventTrigger>("GuideButton").enabled);
            Tap("GuideButton");
            PlayerLoop.RunFor(0.6f);
            Assert.Equal((Vector3.zero, 1f), (window.localScale, icon.color.a));

            var info = Ui<RectTransform>("CardPanel/Info");
            // The Tab closes the card info: scale zero, anchored 1400 below.
            Tap("CardPanel/Tab");
            PlayerLoop.RunFor(0.6f);
            Assert.Equal((Vector3.zero, new Vector2(0, -1400)), (info.localScale, info.anchoredPosition));
        }

        [Fact]
        public void LongTextIsBrokenIntoLinesOfItsWidthAndThePercentSignFollowsItsText()
        {
            StartScene();
            // The intro text arrives with line breaks inserted to fit its width.
            Assert.Equal("Ten stars watch over the cards; each\n one lends its light to a different \nstory.", Ui<Text>("TenStarsPanel/Window/Intro").text);

            // The loading scene on a later start: its percentage stays empty until the load of scene 1 counts it up.
            GlobalSetting.OneLoad = true;
            SceneManager.LoadScene(0);
            PlayerLoop.Step();
            Text percent = GameObject.Find("Canvas/Main/Percent").GetComponent<Text>(), sign = GameObject.Find("Canvas/Main/Percent/Sign").GetComponent<Text>();
            Assert.Equal(("", ""), (percent.text, sign.text));
            Assert.True(PlayerLoop.RunUntil(() => sign.text == "%", 2f));
            Assert.NotEqual("", percent.text);
            percent.text = "";
            PlayerLoop.Step();
            Assert.Equal("", sign.text);
        }
    }
}
