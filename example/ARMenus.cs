// The AR scene's menus (language, privacy, combinations, photo mode, windows, links, going back), added to scene 1.
// Each component gets the fields and inspector events that the scene would hold.
// Objects a person taps (paths for `tap`):
//   ARCanvas/MainUI/MenuBar/{HowToPlayButton,AboutButton,PrivacyButton,LanguageButton,PhotoButton,HomeButton,WebsiteButton}
//   ARCanvas/LanguageGroup/{English,Tw_Zh,Close}
//   ARCanvas/MainUI/PrivacyWindow/Main/Entry0|Entry1, ARCanvas/MainUI/PrivacyWindow/Detail/Back
//   ARCanvas/MainUI/CombinationMenu/Block/{Tab,MainGodCombin,DinosaurCombin} (once a card is shown)
//   ARCanvas/CombinationView/{Back,HintButton,CombinGroup/Next,CombinGroup/Previous}, ARCanvas/CombinationView/CombinGroup/Row/Buttons/<button>
//   ARCanvas/PhotoUI/{CameraSwitch,Shutter,Return}
using TarotAR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the menus in one static pass. It looks up ServerTool_v2, SetText, Camera and
/// ARShowTargetEffect with FindObjectOfType(s), so the scene's other objects must already exist
/// when Build runs. ARScene.Build calls it last for that reason.
/// </summary>
public static class ARMenus
{
    /// <summary>
    /// Language names that the helpers below read. Build sets them before any helper runs. Index i
    /// here pairs with fonts[i], so Languages[0] goes with fonts[0].
    /// </summary>
    static string[] Languages;
    /// <summary>
    /// Fonts in the same order as Languages. Label always uses fonts[0]; the language buttons and
    /// combination titles pick fonts[i] themselves.
    /// </summary>
    static Font[] fonts;

    /// <summary>Adds the menus to the AR scene's canvas; the scene's language names and fonts are given in the same order.</summary>
    public static void Build(Transform canvas, string[] languages, Font[] sceneFonts)
    {
        // Stored statically first, because Privacy, Language and Combinations read these arrays
        // instead of taking them as parameters.
        Languages = languages;
        fonts = sceneFonts;
        // The scene's server tool, shared by ReturnScene, MoreScript and PhotoModeScript below.
        var server = Object.FindObjectOfType<ServerTool_v2>();
        // The scene's cover (ReturnScene raises it when leaving). Made before ReturnScene, whose Start then comes after the
        // cover's and lets taps through while the cover fades out; drawn over everything.
        var cover = global::Build.Cover(canvas);

        // The groups are added under the canvas after the cover, so the cover would start
        // underneath them; the SetAsLastSibling call at the end of Build moves it back on top.
        var main = global::Build.Group("MainUI", canvas);
        var combinationView = global::Build.Group("CombinationView", canvas);
        var photoUI = global::Build.Group("PhotoUI", canvas);
        var languageGroup = global::Build.Group("LanguageGroup", canvas);

        // Both objects are created here because the privacy UI and the menu list take references
        // to them before Language wires them together.
        var languageTool = global::Build.Add<LanguageTool>("LanguageTool");
        var loadLanguage = global::Build.Add<LoadLanguage_Center>("LoadLanguage");
        var guide = TextWindow("HowToPlayWindow", main.transform);
        var about = TextWindow("AboutWindow", main.transform);
        var privacy = Window("PrivacyWindow", main.transform);
        var privacyUI = Privacy(privacy, languageTool);
        // Each window's otherObj holds exactly the other two windows, so the three lists form a
        // closed set. A fourth window would have to be added to all three lists and to the array
        // passed to Photo.
        guide.otherObj = new[] { about, privacy };
        about.otherObj = new[] { guide, privacy };
        privacy.otherObj = new[] { guide, about };
        // The bar's seven buttons sit 150 apart, from x -450 to 450.
        var bar = global::Build.Rect("MenuBar", main.transform, 1080, 120, 0, 600);

        // Menu bar: the three windows, the language list, photo mode, home (back to the loading scene), the website.
        guide.BtnImage = MenuButton("HowToPlayButton", bar, -450, guide.WindowsEffects);
        // MenuButton returns the button's Image, and it is stored as BtnImage. Menu later uses
        // BtnImage as the parent of the button's text label, so this must run before Menu_List is
        // filled.
        about.BtnImage = MenuButton("AboutButton", bar, -300, about.WindowsEffects);
        privacy.BtnImage = MenuButton("PrivacyButton", bar, -150, privacy.WindowsEffects);
        // Each of the three window buttons gets a "Selected" image as its window's UseImage,
        // disabled at start.
        foreach (var w in new[] { guide, about, privacy })
        {
            w.UseImage = Art(global::Build.Image("Selected", w.BtnImage.transform, 150, 10, 0, -50), "menu_selected");
            w.UseImage.enabled = false;
        }
        // The language button only opens the list; the list itself is built in Language.
        MenuButton("LanguageButton", bar, 0, languageTool.EnterList);
        var photo = global::Build.Add<PhotoModeScript>("PhotoMode");
        MenuButton("PhotoButton", bar, 150, photo.InvokPhoto);
        var back = global::Build.Add<TarotAR.ReturnScene>("ReturnScene");
        back.STv2 = server;
        back.cover = cover;
        // LoadGame gets index 0. Per the header, that index means back to the loading scene.
        MenuButton("HomeButton", bar, 300, () => back.LoadGame(0));
        // null is passed as the click handler because the handler belongs to the EnterURL
        // component, which can only be added after the button exists; the listener is attached on
        // the next lines.
        var website = MenuButton("WebsiteButton", bar, 450, null).gameObject.AddComponent<EnterURL>();
        website.URL = "https://www.example.com/tarot-ar";
        // Persistent listener, held in the button's onClick like one set in the inspector.
        website.GetComponent<Button>().onClick.AddPersistentListener(website.EnterURLLink);

        // The menus whose texts come from LoadLanguage.json: "Guide" (two pages) and "About" (one page), in the file's order.
        loadLanguage.Tool = languageTool;
        // The order of entries follows LoadLanguage.json ("Guide" first, then "About"). The
        // numbers give how many pages each window's scroll content gets.
        loadLanguage.Menu_List = new[]
        {
            Menu("Guide", guide, 2),
            Menu("About", about, 1),
        };

        // Runs after Privacy, because the language tool needs privacyUI.
        Language(languageTool, languageGroup, loadLanguage, privacyUI);
        Combinations(main, combinationView, server);
        // The three windows are passed so that entering photo mode can close each of them.
        Photo(photo, photoUI, main, server, new[] { guide, about, privacy });
        // Puts the cover last among the canvas children, so it is drawn over everything Build
        // added after it.
        cover.transform.SetAsLastSibling();
    }

    static Image Art(Image image, string sprite)
    {
        // Sets the sprite on the given image and returns that same image, so calls can be chained
        // around Build.Image or a button's Image.
        image.sprite = global::Build.Sprite(sprite);
        return image;
    }

    static Image MenuButton(string name, Transform bar, float x, UnityEngine.Events.UnityAction onClick)
    {
        var button = global::Build.Button(name, bar, onClick, 140, 100, x, 0);
        // The icon sprite name comes from the button name, for example "HowToPlayButton" gives
        // "howtoplay_icon" and "WebsiteButton" gives "website_icon".
        return Art(button.GetComponent<Image>(), name.Replace("Button", "").ToLower() + "_icon");
    }

    static Text Label(string name, Transform parent, string text = "", float width = 300, float height = 80, float x = 0, float y = 0)
    {
        var label = global::Build.Text(name, parent, text, width, height, x, y);
        // Always the first language's font; callers that need another font overwrite it on the
        // returned label.
        label.font = fonts[0];
        return label;
    }

    // A window that slides in from the left of the screen; its text scrolls back to the top when it opens.
    static AR_windowsChange Window(string name, Transform parent)
    {
        // Every window, whether from TextWindow or Privacy, starts from this 900x1200 "window_bg"
        // panel.
        var panel = Art(global::Build.Image(name, parent, 900, 1200), "window_bg");
        var window = panel.gameObject.AddComponent<AR_windowsChange>();
        window.MovObj = panel.transform;
        // MovRange holds two positions. At x 0 the window is on screen; at x -1080 it sits one
        // canvas width to the left. Both use y -200, so only x changes while it slides.
        window.MovRange = new[] { new Vector3(0, -200, 0), new Vector3(-1080, -200, 0) };
        // TextReset is hooked to OpenEvent; it acts on Scroll_Text, which TextWindow and Privacy
        // set after this returns.
        window.OpenEvent.AddPersistentListener(window.TextReset);
        return window;
    }

    static AR_windowsChange TextWindow(string name, Transform parent)
    {
        var window = Window(name, parent);
        // The label must be named "Title", because Menu finds it with transform.Find("Title").
        Label("Title", window.transform, "", 800, 100, 0, 530);
        // The content is 2400 tall, room for at most two 1100-tall pages placed 1150 apart, the
        // most any Menu here asks for.
        window.Scroll_Text = ScrollView(window.transform, 1000, 460, 2400).content;
        return window;
    }

    // A vertical scroll view whose viewport and content are pinned at their tops: content at localPosition 0 shows its top.
    static ScrollRect ScrollView(Transform parent, float height, float top, float contentHeight)
    {
        // The view's pivot is then moved to its top edge, so the view hangs downward from y `top`.
        var view = global::Build.Image("Scroll", parent, 860, height, 0, top);
        ((RectTransform)view.transform).pivot = new Vector2(0.5f, 1);
        var scroll = view.gameObject.AddComponent<ScrollRect>();
        scroll.horizontal = false;
        scroll.content = global::Build.Rect("Content", view.transform, 860, contentHeight);
        // With the content's pivot at its top and localPosition zero, the content's top lines up
        // with the viewport's top. Resetting it to zero therefore shows the first line.
        scroll.content.pivot = new Vector2(0.5f, 1);
        scroll.content.localPosition = Vector3.zero;
        return scroll;
    }

    static LoadLanguage_Center.Menu Menu(string name, AR_windowsChange window, int pages)
    {
        // Requires a window made by TextWindow, since Title is looked up by that child's name.
        // With no BtnImage, the button label is created with a null parent.
        var menu = new LoadLanguage_Center.Menu
        {
            Name = name,
            ButtonText = Label("Label", window.BtnImage != null ? window.BtnImage.transform : null, "", 140, 60),
            Title = window.transform.Find("Title").GetComponent<Text>(),
            Page = new LoadLanguage_Center.PageView[pages],
        };
        var content = window.Scroll_Text;
        // Page j sits at y 650 - 1150j: page 0 at 650, page 1 at -500. The 1100-tall pages
        // therefore leave a 50 gap between them.
        for (int j = 0; j < pages; j++)
        {
            var page = global::Build.Rect("Page" + j, content, 860, 1100, 0, 650 - 1150 * j);
            // Image_List uses names like "guide2_English" and "guide2_Tw_Zh" for Guide page 2.
            // Index 0 is English and index 1 is Tw_Zh, the same order as the scene's language
            // names.
            menu.Page[j] = new LoadLanguage_Center.PageView
            {
                Title = Label("Title", page, "", 800, 80, 0, 480),
                MainImage = global::Build.Image("Picture", page, 600, 600, 0, 100),
                content = Label("Content", page, "", 800, 300, 0, -350),
                Image_List = new[] { global::Build.Sprite(name.ToLower() + (j + 1) + "_English"), global::Build.Sprite(name.ToLower() + (j + 1) + "_Tw_Zh") },
            };
        }
        return menu;
    }

    // The privacy window: main page (title, text, one button per entry) and the detail page, cross-faded.
    static PrivacySubUI Privacy(AR_windowsChange window, LanguageTool tool)
    {
        // The PrivacySubUI sits on the window object itself, next to its AR_windowsChange.
        var privacy = window.gameObject.AddComponent<PrivacySubUI>();
        privacy.Tool = tool;
        privacy.LanguageList = Languages;
        var mainPage = global::Build.Group("Main", window.transform, 900, 1200);
        var detail = global::Build.Group("Detail", window.transform, 900, 1200);
        // The detail page starts invisible and ignores taps, so only the main page is usable at
        // first.
        detail.alpha = 0;
        detail.blocksRaycasts = false;
        // CG order is [0] main and [1] detail.
        privacy.CG = new[] { mainPage, detail };
        privacy.MainUIs = new[] { Label("Title", mainPage.transform, "", 800, 100, 0, 530), Label("Text", mainPage.transform, "", 800, 300, 0, 300) };

        var scroll = ScrollView(detail.transform, 900, 460, 1600);
        // The window's Scroll_Text points at the detail page's content. The TextReset hooked up in
        // Window therefore scrolls the detail text back to its top.
        window.Scroll_Text = scroll.content;
        // The scrollbar sits at x 440, just past the right edge of the 860-wide view (half width
        // 430).
        privacy.SubUIBar = global::Build.Image("Bar", scroll.transform, 20, 900, 440, 0).gameObject.AddComponent<Scrollbar>();
        scroll.verticalScrollbar = privacy.SubUIBar;
        var title = Label("Title", detail.transform, "", 800, 100, 0, 530);
        // Line0 at y 650 and Line1 at y 300 sit inside the 1600-tall content. Both entries below
        // share these two labels.
        var lines = new[] { Label("Line0", scroll.content, "", 800, 300, 0, 650), Label("Line1", scroll.content, "", 800, 300, 0, 300) };
        // The Back button is on the detail page, so it can only be tapped while that page takes
        // raycasts.
        global::Build.Button("Back", detail.transform, privacy.BackMainIndex, 200, 100, -300, -530);

        // Exactly two entries, indexes 0 and 1, matching Entry0 and Entry1 in the tap paths.
        privacy.Indexs = new PrivacySubUI.IndexInfo[2];
        for (int j = 0; j < 2; j++)
        {
            // Copies j so each lambda keeps its own index. The for variable is shared by all
            // iterations, so capturing j directly would give both buttons 2, its final value.
            int id = j;
            // The entries sit at y -50 and -200.
            var entry = global::Build.Button("Entry" + j, mainPage.transform, () => privacy.SetSubUI(id), 700, 120, 0, -50 - 150 * j);
            // Both IndexInfo records share the same PageTitle and Content labels; only ButtonTitle
            // differs between them.
            privacy.Indexs[j] = new PrivacySubUI.IndexInfo { ButtonTitle = Label("Label", entry.transform, "", 650, 100), PageTitle = title, Content = lines };
        }
        return privacy;
    }

    // The language list: one button per language with its mark, and a close button.
    static void Language(LanguageTool tool, CanvasGroup group, LoadLanguage_Center loadLanguage, PrivacySubUI privacy)
    {
        tool.FontList = fonts;
        tool.loadlanguage = loadLanguage;
        tool.PrivacyUILanguage = privacy;
        tool.Language_Group = group;
        // The language list starts hidden and ignores taps.
        group.alpha = 0;
        group.blocksRaycasts = false;
        tool.CoverBg = Art(global::Build.Image("CoverBg", group.transform, 1080, 1920), "language_bg");
        // The display names are in the same order as Languages. Each button is named Languages[i]
        // ("English", "Tw_Zh" in the tap paths) and shows names[i].
        string[] names = { "English", "繁體中文" };
        tool.LanguageList = new Image[2];
        for (int i = 0; i < 2; i++)
        {
            // Per-iteration copy for the lambda, for the same reason as in Privacy.
            int id = i;
            // The buttons sit at y 150 and -50, 200 apart.
            var button = global::Build.Button(Languages[i], group.transform, () => tool.ChangeLanguage(id), 500, 150, 0, 150 - 200 * i);
            // Each name is drawn in its own language's font rather than fonts[0], so its script
            // shows.
            Label("Label", button.transform, names[i], 400, 100).font = fonts[i];
            // Each button's mark goes into LanguageList[i], in language order.
            tool.LanguageList[i] = Art(global::Build.Image("Mark", button.transform, 60, 60, 200, 0), "language_mark");
        }
        global::Build.Button("Close", group.transform, tool.ExitList, 200, 100, 0, -400);
    }

    // The combination menu (a tab that slides out with the two modes) and the combination view that a mode fades in.
    static void Combinations(CanvasGroup main, CanvasGroup view, ServerTool_v2 server)
    {
        var menu = global::Build.Rect("CombinationMenu", main.transform, 1080, 1920).gameObject;
        var more = menu.AddComponent<MoreScript>();
        more.STv2 = server;
        more.SetInfo = Object.FindObjectOfType<SetText>();
        more.LanguageList = Languages;
        more.MainCVG = main;
        more.CVG = view;
        // The combination view starts hidden and ignores taps.
        view.alpha = 0;
        view.blocksRaycasts = false;
        // The block is 300 wide. MoveRange x values 390 and 690 are 300 apart: measured from the
        // centre of the 1080-wide menu, the block spans 240..540 at 390 and 540..840 at 690, just
        // past the right edge.
        more.Block = global::Build.Rect("Block", menu.transform, 300, 500);
        more.MoveRange = new[] { new Vector2(390, 300), new Vector2(690, 300) };
        // The 80-wide tab at x -190 spans -230..-150, just outside the block's left edge at -150.
        // When the block is at 690, the tab covers 460..540 and stays visible.
        global::Build.Button("Tab", more.Block, more.ActionBlock, 80, 200, -190, 0);
        // ModeSwitch gets the button's own name. The listeners added later find these buttons by
        // the same names, so the strings must stay in step.
        global::Build.Button("MainGodCombin", more.Block, () => more.ModeSwitch("MainGodCombin"), 260, 150, 0, 100);
        global::Build.Button("DinosaurCombin", more.Block, () => more.ModeSwitch("DinosaurCombin"), 260, 150, 0, -100);
        // Indexed as titles[mode][language]. Mode 0 is main gods and mode 1 is dinosaurs; language
        // 0 is English and 1 is Tw_Zh.
        string[][] titles = { new[] { "Main god combinations", "主神組合" }, new[] { "Dinosaur combinations", "恐龍組合" } };
        more.TitleText = new MoreScript.TitleType[2];
        // Each mode's TitleStr entries take the language name, text and font at the same language
        // index, with size 44 for both.
        for (int n = 0; n < 2; n++)
        {
            more.TitleText[n] = new MoreScript.TitleType { Type = new MoreScript.TitleStr[2] };
            for (int l = 0; l < 2; l++)
                more.TitleText[n].Type[l] = new MoreScript.TitleStr { name = Languages[l], Str = titles[n][l], StrFont = fonts[l], StrSize = 44 };
        }

        more.Title = Label("Title", view.transform, "", 900, 100, 0, 800);
        global::Build.Button("Back", view.transform, more.ReturnScene, 150, 100, -430, 800);
        more.HintBlock = global::Build.Group("Hint", view.transform, 800, 400);
        // The hint starts hidden and ignores taps.
        more.HintBlock.alpha = 0;
        more.HintBlock.blocksRaycasts = false;
        Label("Text", more.HintBlock.transform, "Hold two cards side by side to see them combine.", 700, 300);
        var hintButton = global::Build.Button("HintButton", view.transform, null, 100, 100, 430, 800).gameObject;
        // The hint shows only while pressed: PointerDown shows it and PointerUp hides it. That is
        // why this button's click handler is null.
        global::Build.Trigger(hintButton, EventTriggerType.PointerDown, () => more.HintBlockAction(true));
        global::Build.Trigger(hintButton, EventTriggerType.PointerUp, () => more.HintBlockAction(false));

        var combin = global::Build.Rect("CombinGroup", view.transform, 1080, 1920).gameObject;
        var lost = Art(global::Build.Image("LostGroup", view.transform, 800, 400), "no_combination").gameObject;
        // LostGroup starts inactive. Each row button receives it along with CombinGroup.
        lost.SetActive(false);

        var center = global::Build.Rect("Detail", combin.transform, 1000, 1200, 0, 150).gameObject.AddComponent<MoreButtonCenter>();
        more.CopyMoreCenter = center;
        center.MainImage = global::Build.Image("MainImage", center.transform, 500, 700, 0, 150);
        center.Aid = global::Build.Image("Aid", center.transform, 150, 150, 0, -300);
        center.LeftText = Label("LeftText", center.transform, "", 300, 80, -300, -300);
        center.RightText = Label("RightText", center.transform, "", 300, 80, 300, -300);
        center.Content = Label("Content", center.transform, "", 900, 200, 0, -480);
        center.FontList = fonts;
        center.MainSprList = new MoreButtonCenter.MainImageType[2];
        string[] types = { "TP", "TM" };
        for (int t = 0; t < 2; t++)
        {
            center.MainSprList[t] = new MoreButtonCenter.MainImageType { Name = types[t], TypeSpr = new Sprite[14] };
            // ToString("00") pads the number, so k = 0 gives "TP01" and k = 13 gives "TP14". Types
            // TP and TM each get 14 sprites.
            for (int k = 0; k < 14; k++) center.MainSprList[t].TypeSpr[k] = global::Build.Sprite(types[t] + (k + 1).ToString("00"));
        }
        center.AidSprList = new Sprite[5];
        // Five aid sprites, "aid_0" to "aid_4", and five ColorStr entries below.
        for (int a = 0; a < 5; a++) center.AidSprList[a] = global::Build.Sprite("aid_" + a);
        center.ColorStr = new[] { new Color(0.93f, 0.8f, 0.4f, 1), new Color(0.4f, 0.7f, 0.95f, 1), new Color(0.9f, 0.45f, 0.45f, 1), new Color(0.5f, 0.85f, 0.5f, 1), new Color(0.75f, 0.55f, 0.9f, 1) };

        // The button row: a horizontal scroll view of six buttons (inactive until filled) with arrows held to page it.
        var rowView = global::Build.Image("Row", combin.transform, 900, 200, 0, -650);
        var row = rowView.gameObject.AddComponent<ScrollRect>();
        row.vertical = false;
        // The content is 1800 wide, twice the 900-wide view, and is placed at x 450.
        row.content = global::Build.Rect("Buttons", rowView.transform, 1800, 200, 450, 0);
        more.CopyBtnParent = row.content.gameObject;
        // Both the content parent and every button start inactive, so the row shows nothing until
        // they are activated.
        more.CopyBtnParent.SetActive(false);
        Sprite[] buttonSprites = { global::Build.Sprite("combination_button"), global::Build.Sprite("combination_button_selected") };
        more.MoreBtnList = new MoreButtonParent[6];
        for (int i = 0; i < 6; i++)
        {
            // The buttons sit at x -750, -450, -150, 150, 450, 750 for i = 0..5; 280 wide and 300
            // apart, they span -890..890 of the 1800-wide content.
            var button = global::Build.Button("Combination" + i, row.content, null, 280, 180, -750 + 300 * i, 0);
            var mbp = button.gameObject.AddComponent<MoreButtonParent>();
            // The handler lives on MoreButtonParent, which is added only after the button exists,
            // so the click is wired here rather than in Build.Button.
            button.onClick.AddPersistentListener(mbp.SetInfoData);
            mbp.Center = center;
            mbp.BtnImage = button.GetComponent<Image>();
            mbp.BtnTitle = Label("Label", button.transform, "", 260, 80);
            // All six buttons share one two-sprite array: [0] normal, [1] selected.
            mbp.BtnSprList = buttonSprites;
            mbp.CombinGroup = combin;
            mbp.LostGroup = lost;
            more.MoreBtnList[i] = mbp;
            button.gameObject.SetActive(false);
        }
        var scroll = rowView.gameObject.AddComponent<MoerScroll>();
        scroll.SR = row;
        scroll.MS = more;
        scroll.MoreCenter = center;
        // The arrows sit at x ±500, just outside the 900-wide row (±450).
        scroll.NextButton = Art(global::Build.Image("Next", combin.transform, 80, 150, 500, -650), "arrow_next").gameObject;
        scroll.BackButton = Art(global::Build.Image("Previous", combin.transform, 80, 150, -500, -650), "arrow_back").gameObject;
        // Holding an arrow calls MouseDownAction with true for Next and false for Previous;
        // releasing it calls MouseUpAction.
        global::Build.Trigger(scroll.NextButton, EventTriggerType.PointerDown, () => scroll.MouseDownAction(true));
        global::Build.Trigger(scroll.NextButton, EventTriggerType.PointerUp, scroll.MouseUpAction);
        global::Build.Trigger(scroll.BackButton, EventTriggerType.PointerDown, () => scroll.MouseDownAction(false));
        global::Build.Trigger(scroll.BackButton, EventTriggerType.PointerUp, scroll.MouseUpAction);
        // Both arrows start inactive, like the buttons.
        scroll.NextButton.SetActive(false);
        scroll.BackButton.SetActive(false);

        // A mode tapped also closes the tab. The tab shows once a card has been recognised (MoreScript itself wakes
        // with the scene: its Start reads the combination file while no card is current).
        foreach (string mode in new[] { "MainGodCombin", "DinosaurCombin" })
            more.Block.Find(mode).GetComponent<Button>().onClick.AddPersistentListener(() => more.SetBlock(true));
        // The tab starts hidden. Only ARShowTargetEffect objects that exist at this point are
        // wired to show it, which is why ARScene builds its image targets before calling
        // ARMenus.Build.
        more.Block.gameObject.SetActive(false);
        foreach (var effect in Object.FindObjectsOfType<ARShowTargetEffect>())
            effect.ShowEffectEnd.AddPersistentListener(() => more.Block.gameObject.SetActive(true));
    }

    // Photo mode: its canvas, the camera switch with its bar and tip, the shutter and the preview.
    static void Photo(PhotoModeScript photo, CanvasGroup group, CanvasGroup main, ServerTool_v2 server, AR_windowsChange[] windows)
    {
        // PhotoModeScript gets the server tool, both canvas groups and the camera; the buttons
        // below call its methods.
        photo.ST2 = server;
        photo.PhotoGroup = group;
        photo.MainGroup = main;
        photo.UIRect = (RectTransform)group.transform;
        // The first Camera found; in scene 1 that is the AR camera object.
        photo.Cam = Object.FindObjectOfType<Camera>();
        photo.CAS = photo.gameObject.AddComponent<CaptureAndSave>();
        global::Build.Button("Return", group.transform, photo.ReturnScene, 150, 100, -430, 850);
        global::Build.Button("Shutter", group.transform, photo.SavePhoto, 200, 200, 0, -800);
        photo.PhotoSwitchBtn = global::Build.Button("CameraSwitch", group.transform, photo.SwitchCam, 200, 100, 400, -800);
        photo.CameraBar = global::Build.Image("Bar", photo.PhotoSwitchBtn.transform, 160, 60);
        // The knob starts at x -50, which is BarPos[0], and the bar's color is BarColor[0]. Index
        // 0 of BarPos and BarColor describes the same starting state.
        photo.BarIndex = Art(global::Build.Image("Knob", photo.CameraBar.transform, 60, 60, -50, 0), "bar_knob").transform;
        photo.BarPos = new[] { new Vector3(-50, 0, 0), new Vector3(50, 0, 0) };
        photo.BarColor = new[] { new Color(0.6f, 0.6f, 0.6f, 1), new Color(1f, 0.6f, 0.2f, 1) };
        photo.CameraBar.color = photo.BarColor[0];
        photo.TipGroup = global::Build.Group("Tip", group.transform, 800, 120);
        photo.Message = Label("Message", photo.TipGroup.transform, "", 800, 120);
        // Tip is indexed by language: [0] uses fonts[0] and English text, [1] uses fonts[1] and
        // Chinese text. Inside each, Language[0] is the back-camera tip and Language[1] the
        // front-camera tip.
        photo.Tip = new[]
        {
            new PhotoModeScript.TipMessage { Tipfont = fonts[0], TipSize = 32, Language = new[] { "Back camera: show a card to see it come alive", "Front camera: photos only" } },
            new PhotoModeScript.TipMessage { Tipfont = fonts[1], TipSize = 34, Language = new[] { "後鏡頭：對準卡牌就能看到角色", "前鏡頭：僅供拍照" } },
        };
        photo.ShowPhotoGroup = global::Build.Group("Preview", group.transform, 1080, 1920);
        // The preview starts hidden and ignores taps.
        photo.ShowPhotoGroup.alpha = 0;
        photo.ShowPhotoGroup.blocksRaycasts = false;
        photo.ShowPhoto = global::Build.Image("Photo", photo.ShowPhotoGroup.transform, 1050, 1890);
        // Entering photo mode closes the menu windows.
        foreach (var w in windows) photo.SwitchEndEvent.AddPersistentListener(w.CloseWindows);
    }
}
