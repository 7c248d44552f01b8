// Scene 1, the AR scene, built in code from the project's components as the scene file would hold them.
// Objects a person taps (paths for `tap`):
//   ARCanvas/CardPanel/Tab                      opens/closes the card's text panel (locked while no card shows)
//   ARCanvas/CardPanel/Info/Narration           the card's narration: play / stop
//   ARCanvas/GuideButton                        opens/closes the card guide (the AR camera stops while it is open)
//   ARCanvas/GuidePanel/Window/Next, .../Back, .../Dots/Dot<i>   page the guide; .../Pages/Page_<card>/Narration plays a page
//   ARCanvas/TenStarsButton                     opens/closes the ten-stars panel
// A drag on ARCanvas/GuidePanel/Window/Scroll pages the guide too (UIPointer.Drag; the example has no drag line).
// Cards held to the camera (`show <card>` / `hide <card>`): ImageTarget_<card>, TrackableName <card>.
using System;
using System.Reflection;
using MELNOTIX;
using TarotAR;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vuforia;
using B = Build;

/// <summary>
/// Builds scene 1 in code: canvas, AR camera, server tool, card panel, per-card loaders and image
/// targets, guide, ten-stars panel and UI texts, then ARMenus. ARMenus comes last because it finds
/// the ServerTool_v2, SetText and ARShowTargetEffect objects made here.
/// </summary>
public static class ARScene
{
    /// <summary>The cards that the content server serves: one image target each.</summary>
    public static readonly string[] Cards = { "TP01", "TP02", "TM01" };

    /// <summary>SetAuido reads Loaders[n-1] for card TPn and Loaders[n-1+14] for TMn: TP01..TP14, then TM01.</summary>
    public static string LoaderCard(int index)
    {
        // Index 0..13 gives "TP01".."TP14"; index 14 gives "TM01" (14 - 13 = 1). Build makes
        // exactly 15 loaders, so "TM02" and beyond never come up.
        return index < 14 ? "TP" + (index + 1).ToString("00") : "TM" + (index - 13).ToString("00");
    }

    public static void Build(string serverUrl)
    {
        var canvas = B.Canvas("ARCanvas");
        Transform ui = canvas.transform;
        // The fonts are made by name only. Index 0 is English and 1 is Tw_Zh, the same order as
        // languages.
        Font[] fonts = { new Font { name = "Font_English" }, new Font { name = "Font_Tw_Zh" } };
        string[] languages = { "English", "Tw_Zh" };
        // The scan hint starts empty; its texts are supplied through UIText at the end of Build.
        var hint = B.Text("ScanHint", ui, "", 900, 80, 0, 480);

        // The AR camera.
        var camera = B.Obj("ARCamera");
        camera.AddComponent<Camera>();
        B.Obj("BackgroundPlane", camera.transform).AddComponent<BackgroundPlaneBehaviour>();
        var cameraCtrl = camera.AddComponent<ARCameraCtrl>();

        var tool = B.Add<ServerTool_v2>("ServerTool");
        tool.AssetLimt = 2;
        // The camera controller and the loaders below share this one ServerTool_v2.
        cameraCtrl.STv2 = tool;

        // The card's panel: texts, aid mark and narration, sliding up while a card shows.
        var cardPanel = B.Rect("CardPanel", ui, 1080, 1920);
        var cardUI = cardPanel.gameObject.AddComponent<UITransitions>();
        // The tab sits at y -900, near the bottom of the 1920-tall canvas, whose lower edge is at
        // -960.
        var tab = B.Image("Tab", cardPanel, 300, 90, 0, -900);
        var tabTrigger = B.Trigger(tab.gameObject, EventTriggerType.PointerClick, cardUI.UIEnetrEffects);
        var info = B.Rect("Info", cardPanel, 1000, 900);
        B.Image("Background", info, 1000, 900).color = new Color(0f, 0f, 0f, 0.6f);
        cardUI.MainButton = tabTrigger;
        cardUI.MainImage = B.Image("ArrowUp", tab.transform, 80, 60);
        cardUI.SubImage = B.Image("ArrowDown", tab.transform, 80, 60);
        cardUI.OpenType = BelteMex.Tween.TweenFunctionType.easeOutBack;
        cardUI.CloseType = BelteMex.Tween.TweenFunctionType.easeOutBack;
        cardUI.TweenTime = 0.5f;
        // ButtonLock starts true, so per the header the tab stays locked until a card shows.
        cardUI.ButtonLock = true;
        // The info panel moves between y -1400, where the 900-tall panel spans -1850..-950 and
        // sits almost entirely below the -960 edge, and y -400, where it spans -850..50.
        cardUI.EffectObj = new[] { new UITransitions.ObjEffectInfo
        {
            OnScale = true, OnMov = true, OnRect = true, RectObj = info,
            MovRange2D = new[] { new Vector2(0, -1400), new Vector2(0, -400) }
        } };

        var setText = info.gameObject.AddComponent<SetText>();
        setText.STv2 = tool;
        // Two-way link: the text component knows the tool, and the tool knows the text component.
        tool.SetUItext = setText;
        setText.aid = B.Image("Aid", info, 120, 120, -400, 350);
        // Writes into PL_Text and TextLine, whose arrays come from SetText itself. PL_Text needs
        // at least five slots and TextLine two.
        string[] slots = { "LeftTitle", "RightTitle", "Represent", "GreatPerson", "Content" };
        float[] slotY = { 350, 350, 220, 150, -100 };
        for (int i = 0; i < slots.Length; i++)
        {
            // Content (i = 4) is 900x300 and the others 400x80. LeftTitle (i = 0) sits at x -200,
            // RightTitle (i = 1) at 200, and the rest at 0.
            setText.PL_Text[i] = B.Text(slots[i], info, "", i == 4 ? 900 : 400, i == 4 ? 300 : 80, i == 1 ? 200 : i == 0 ? -200 : 0, slotY[i]);
            setText.PL_Text[i].font = fonts[0];
            // Only the two titles get an Outline, stored as TextLine[0] and [1].
            if (i < 2) setText.TextLine[i] = setText.PL_Text[i].gameObject.AddComponent<Outline>();
        }
        setText.TitleV2 = new[] { new Vector2(0, 350), new Vector2(0, 330) };
        setText.TextFont = fonts;
        string[] aidNames = { "EN", "TW" };
        // Fills aidList slots already allocated by SetText with names like "Aid_EN_0" and
        // "Aid_TW_0". Language index 0 is EN and 1 is TW.
        for (int lang = 0; lang < 2; lang++)
            for (int k = 0; k < setText.aidList[lang].Languages.Length; k++)
                setText.aidList[lang].Languages[k] = B.Sprite("Aid_" + aidNames[lang] + "_" + k);
        setText.Color_Str = new[] { new Color(1f, 0.84f, 0f, 1f), new Color(0.4f, 0.7f, 1f, 1f), new Color(0.8f, 0.6f, 1f, 1f), new Color(1f, 0.5f, 0.4f, 1f), new Color(0.5f, 1f, 0.6f, 1f) };

        var cardLanguage = B.Add<CharacterLanguage_Center>("CardLanguage");
        cardLanguage.SetInfo = setText;
        cardLanguage.LanguageList = languages;
        cardLanguage.FontList = fonts;

        var narration = B.Button("Narration", info, null, 140, 140, 400, 350);
        var setAudio = narration.gameObject.AddComponent<SetAuido>();
        setAudio.STv2 = tool;
        setAudio.ModelAudio = narration.gameObject.AddComponent<AudioSource>();
        setAudio.audioBtn = narration;
        setAudio.audioIcon = B.Image("Icon", narration.transform, 100, 100);
        setAudio.audioSp = new[] { B.Sprite("Icon_Speaker"), B.Sprite("Icon_Play") };
        // The narration icon starts as audioSp[0], the speaker sprite.
        setAudio.audioIcon.sprite = setAudio.audioSp[0];
        // The narration button starts disabled; its click calls SwAudioButton.
        narration.enabled = false;
        narration.onClick.AddPersistentListener(setAudio.SwAudioButton);

        // One loader per card index; the served cards each have an image target holding their loader.
        var loaders = new AssetTool[15];
        // effects gets entries only at served indexes; every other slot of AR_ShowTarget stays
        // null.
        var effects = new ARShowTargetEffect[15];
        var otherCards = B.Obj("CardLoaders");
        for (int i = 0; i < loaders.Length; i++)
        {
            string card = LoaderCard(i);
            Transform parent = otherCards.transform;
            // Only the three served cards get an image target. The other twelve loaders go under
            // the plain CardLoaders object.
            if (Array.IndexOf(Cards, card) >= 0)
            {
                var target = B.Obj("ImageTarget_" + card);
                target.AddComponent<ImageTargetBehaviour>().TrackableName = card;
                var handler = target.AddComponent<JTTrackableEventHandler>();
                var effect = effects[i] = target.AddComponent<ARShowTargetEffect>();
                effect.Scale_Rang = new[] { Vector3.zero, Vector3.one };
                effect.OnCloseUI = cardUI;
                // Finishing the show effect enables narration; finishing the hide effect ends it.
                effect.ShowEffectEnd.AddPersistentListener(setAudio.useAudio);
                effect.HideEffectEnd.AddPersistentListener(setAudio.exitAudio);
                // The copy keeps each loader index for its own lambda, so TM01's OnFound calls
                // SetAllData(14).
                int id = i;
                // OnFound and OnLost are private fields of JTTrackableEventHandler, so Inspector
                // reads them by name. Renaming either field breaks the lookup.
                Inspector<UnityEvent>(handler, "OnFound").AddPersistentListener(() => tool.SetAllData(id));
                Inspector<UnityEvent>(handler, "OnLost").AddPersistentListener(effect.HideEffect);
                // A served card's loader is parented under its image target rather than under
                // CardLoaders.
                parent = target.transform;
            }
            var loader = loaders[i] = B.Add<AssetTool>("Loader_" + card, parent);
            loader.Model_ID = card;
            // Every loader gets the same local offset, 180-degree turn and 0.3 scale.
            loader.localPosV3 = new Vector3(0f, 0.1f, 0f);
            loader.RotaV3 = new Vector3(0f, 180f, 0f);
            loader.ScaleV3 = new Vector3(0.3f, 0.3f, 0.3f);
            // Writes into JsonType slots already present: [0] is the model list in folder "Model",
            // [1] the audio list in "Audio". OsType is set only on the model entry.
            loader.JsonType[0].JsonName = "ModelList";
            loader.JsonType[0].LocalFolder = "Model";
            loader.JsonType[0].OsType = true;
            loader.JsonType[1].JsonName = "AudioList";
            loader.JsonType[1].LocalFolder = "Audio";
        }
        // Both arrays are indexed by LoaderCard, so loader i and effect i belong to the same card.
        tool.Loaders = loaders;
        tool.AR_ShowTarget = effects;

        var guideTitle = BuildGuide(ui, cameraCtrl);
        var starsTitle = BuildTenStars(ui, fonts, languages);

        // The scene's own UI texts in each language.
        var uiLanguage = B.Add<ARSceneUILanguage>("UILanguage");
        uiLanguage.FontList = fonts;
        // Each UIText entry gives a text field its English and Chinese string with a font size per
        // language.
        uiLanguage.LanguageList = new[]
        {
            UIText(hint, "Hold a tarot card to the camera", 40, "將塔羅卡對準鏡頭", 44),
            UIText(guideTitle, "Card guide", 48, "卡牌導覽", 52),
            UIText(starsTitle, "The ten stars", 48, "十顆星", 52),
        };

        // Runs last, once the server tool, SetText and the card effects exist for ARMenus to find.
        ARMenus.Build(canvas.transform, languages, fonts);
    }

    // The paged card guide: one page per served card with its narration; the AR camera is off while it is open.
    // Returns its title text.
    static Text BuildGuide(Transform ui, ARCameraCtrl cameraCtrl)
    {
        var button = B.Image("GuideButton", ui, 160, 160, -420, 820);
        var panel = B.Rect("GuidePanel", ui, 1080, 1920);
        var transitions = panel.gameObject.AddComponent<UITransitions>();
        var window = B.Rect("Window", panel, 1000, 1500);
        B.Image("Background", window, 1000, 1500).color = new Color(0f, 0f, 0f, 0.8f);
        var title = B.Text("Title", window, "", 600, 90, 0, 680);
        // The guide button's click trigger becomes the transition's MainButton, and the transition
        // toggles the panel.
        transitions.MainButton = B.Trigger(button.gameObject, EventTriggerType.PointerClick, transitions.UIEnetrEffects);
        transitions.MainImage = B.Image("Icon", button.transform, 120, 120);
        transitions.SubImage = B.Image("IconClose", button.transform, 120, 120);
        transitions.OpenType = BelteMex.Tween.TweenFunctionType.easeOutBack;
        transitions.CloseType = BelteMex.Tween.TweenFunctionType.easeOutBack;
        transitions.TweenTime = 0.5f;
        transitions.EffectObj = new[] { new UITransitions.ObjEffectInfo { OnScale = true, OnRect = true, RectObj = window } };

        var view = B.Image("Scroll", window, 900, 1100);
        view.color = new Color(1f, 1f, 1f, 0f);
        // With three cards, the pages content is 2700 wide (900 per page) and placed at x 900. The
        // page centres below sit at -900, 0 and 900.
        var pages = B.Rect("Pages", view.transform, 900 * Cards.Length, 1100, 900 * (Cards.Length - 1) / 2f, 0);
        var scroll = view.gameObject.AddComponent<ScrollRect>();
        scroll.content = pages;
        scroll.vertical = false;
        // ScrollRectCtrl pages the horizontal scroll; Next, Back and the dots call into it.
        var pager = view.gameObject.AddComponent<ScrollRectCtrl>();
        pager.SR = scroll;
        pager.DotPar = B.Rect("Dots", window, 300, 40, 0, -620);
        pager.NextBtn = B.Button("Next", window, pager.NextPage, 120, 120, 420, -620);
        pager.BackBtn = B.Button("Back", window, pager.BackPage, 120, 120, -420, -620);

        var stopper = panel.gameObject.AddComponent<StartPointCtrl>();
        stopper.SRC = pager;
        stopper.APS = new AudioPointStart[Cards.Length];
        for (int i = 0; i < Cards.Length; i++)
        {
            int page = i;
            // The dots sit at x (i - 1) * 80, that is -80, 0 and 80 for three cards. Each one
            // jumps to its own page through the copied index.
            B.Button("Dot" + i, pager.DotPar, () => pager.ToPoint(page), 40, 40, (i - (Cards.Length - 1) / 2f) * 80, 0);
            var pageImage = B.Image("Page_" + Cards[i], pages, 880, 1080, (i - (Cards.Length - 1) / 2f) * 900, 0);
            pageImage.sprite = B.Sprite("Card_" + Cards[i]);
            B.Text("Name", pageImage.transform, Cards[i], 400, 80, 0, 450);
            var voice = B.Button("Narration", pageImage.transform, null, 140, 140, 0, -400);
            var aps = stopper.APS[i] = voice.gameObject.AddComponent<AudioPointStart>();
            aps.AudioID = Cards[i];
            aps.AudioBtn = voice;
            aps.AudioImage = B.Image("Icon", voice.transform, 100, 100);
            aps.AS = voice.gameObject.AddComponent<AudioSource>();
            aps.audioSp = new[] { B.Sprite("Icon_Speaker"), B.Sprite("Icon_Play") };
            // Guide narration starts on audioSp[1] (Icon_Play), unlike the card panel's narration,
            // which starts on [0].
            aps.AudioImage.sprite = aps.audioSp[1];
            aps.Op = true;
            voice.onClick.AddPersistentListener(aps.ActionVoice);
        }

        // Opening the guide turns the AR camera off and closing turns it back on. Closing also
        // stops every page's audio through StartPointCtrl's APS list.
        transitions.OpenEvent.AddPersistentListener(() => cameraCtrl.SetARCameraCtrl(false));
        transitions.CloseEvent.AddPersistentListener(() => cameraCtrl.SetARCameraCtrl(true));
        transitions.CloseEvent.AddPersistentListener(stopper.StopALLAudio);
        return title;
    }

    // The ten-stars panel, its texts from TenStarsLanguage.json; returns its title text.
    static Text BuildTenStars(Transform ui, Font[] fonts, string[] languages)
    {
        var button = B.Image("TenStarsButton", ui, 160, 160, 420, 820);
        var panel = B.Rect("TenStarsPanel", ui, 1080, 1920);
        var transitions = panel.gameObject.AddComponent<UITransitions>();
        var window = B.Rect("Window", panel, 1000, 1500);
        B.Image("Background", window, 1000, 1500).color = new Color(0f, 0f, 0f, 0.8f);
        var title = B.Text("Title", window, "", 600, 90, 0, 680);
        // Op starts true here, unlike the other two transition panels in this scene.
        transitions.Op = true;
        transitions.MainButton = B.Trigger(button.gameObject, EventTriggerType.PointerClick, transitions.UIEnetrEffects);
        transitions.MainImage = button;
        // SpriteList[0] is the close icon and [1] the stars icon. The button starts with [1] as
        // its sprite.
        transitions.SpriteList = new[] { B.Sprite("Icon_Close"), B.Sprite("Icon_Stars") };
        button.sprite = transitions.SpriteList[1];
        transitions.OpenType = BelteMex.Tween.TweenFunctionType.easeInOutSine;
        transitions.CloseType = BelteMex.Tween.TweenFunctionType.easeInOutSine;
        transitions.TweenTime = 0.4f;
        transitions.EffectObj = new[] { new UITransitions.ObjEffectInfo
        {
            // The window moves between x 1000, off to the right, and x 0, centred; y stays 0.
            OnScale = true, OnMov = true, OnRect = true, RectObj = window,
            MovRange2D = new[] { new Vector2(1000, 0), new Vector2(0, 0) }
        } };

        var intro = B.Text("Intro", window, "Ten stars watch over the cards; each one lends its light to a different story.", 900, 160, 0, 560);
        var wrap = intro.gameObject.AddComponent<TextAutoBr>();
        wrap.TargetText = intro;
        // The intro text is handed to TextAutoBr with a TextWidth of 36.
        wrap.TextWidth = 36;

        var stars = B.Add<TenStarsLanguage_Center>("TenStarsLanguage");
        stars.LanguageList = languages;
        stars.FontList = fonts;
        string[] aidNames = { "EN", "TW" };
        // Fills AdList slots already allocated by TenStarsLanguage_Center, with names like
        // "StarAd_EN_0".
        for (int lang = 0; lang < 2; lang++)
            for (int k = 0; k < stars.AdList[lang].Element.Length; k++)
                stars.AdList[lang].Element[k] = B.Sprite("StarAd_" + aidNames[lang] + "_" + k);
        // Three rows, Star0 to Star2, at y 300, -50 and -400, 350 apart.
        stars.TenStarList = new TenStarsLanguage_Center.TenStarElement[3];
        for (int i = 0; i < stars.TenStarList.Length; i++)
        {
            var row = B.Rect("Star" + i, window, 900, 300, 0, 300 - i * 350);
            stars.TenStarList[i] = new TenStarsLanguage_Center.TenStarElement
            {
                Name = "Star" + i,
                AdImage = B.Image("Ad", row, 120, 120, -380, 0),
                Left_Title = B.Text("LeftTitle", row, "", 300, 60, -150, 100),
                Right_Title = B.Text("RightTitle", row, "", 300, 60, 200, 100),
                Content = B.Text("Content", row, "", 700, 160, 80, -40),
            };
        }
        return title;
    }

    static ARSceneUILanguage.Languages UIText(Text text, string english, int englishSize, string chinese, int chineseSize)
    {
        // The language names must match the languages array in Build ("English", "Tw_Zh").
        return new ARSceneUILanguage.Languages
        {
            UIText = text,
            LanguageStrList = new[]
            {
                new ARSceneUILanguage.LanguagesStr { Name = "English", UIStr = english, FontSize = englishSize },
                new ARSceneUILanguage.LanguagesStr { Name = "Tw_Zh", UIStr = chinese, FontSize = chineseSize },
            }
        };
    }

    // A serialized private field, as the inspector sets it.
    static T Inspector<T>(object owner, string field)
    {
        // Looks the field up on the owner's runtime type with NonPublic|Instance. A private field
        // declared on a base class is not returned by this lookup. If the name is not found,
        // GetField returns null and the GetValue call throws.
        return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }
}
