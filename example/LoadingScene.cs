// Scene 0, the loading scene, built in code from the project's components as the scene file would hold them:
// the loading screen under a cover, the three dialogs (download retry, mobile data, camera), and the objects
// that pick the language, update the content from the server and load the AR scene.
using System.Reflection;
using TarotAR;
using UnityEngine;
using UnityEngine.UI;

public static class LoadingScene
{
    public static void Build(string serverUrl)
    {
        // Inside the method Build, the bare name Build means this method, so the helper class is
        // reached through global::.
        var canvas = global::Build.Canvas("Canvas");
        Transform root = canvas.transform;
        root.gameObject.AddComponent<AutoUISize>().canvasScaler = canvas.GetComponent<CanvasScaler>();

        // The loading screen.
        var main = global::Build.Group("Main", root);
        global::Build.Image("Background", main.transform, 1080, 1920).color = Color.black;
        var testText = global::Build.Text("TestText", main.transform, "", 600, 60, 0, 850);
        var loadHint = global::Build.Text("LoadHint", main.transform, "", 900, 120, 0, -300);
        var percent = global::Build.Text("Percent", main.transform, "", 300, 100, 0, -420);
        // Sign is a child of Percent, placed 180 to the right of its centre. Percent_Hide is
        // handed both Percent's Text and its own.
        var sign = global::Build.Text("Sign", percent.transform, "", 60, 100, 180, 0).gameObject.AddComponent<Percent_Hide>();
        sign.TargetText = percent;
        sign.MyText = sign.GetComponent<Text>();
        var textLog = global::Build.Text("TextLog", main.transform, "", 900, 200, 0, -800);

        // The cover is built after Main, so as a later sibling it draws over the loading screen.
        // The dialogs below come later still and draw over the cover.
        var cover = global::Build.Cover(root);

        // The components of the scene.
        var setting = global::Build.Add<GlobalSetting>("GlobalSetting");
        setting.TestText = testText;
        var center = global::Build.Add<DownloadCenter>("DownloadCenter");
        var loading = global::Build.Add<LoadingScene_v2>("LoadingScene");
        var retry = Dialog<DownloadRetryWindows>("RetryWindows", root);
        var wifi = Dialog<CheckWifi>("WifiWindows", root);
        var camera = Dialog<CameraDetection>("CameraWindows", root);

        center.RetryWindows = retry;
        center.CheckerWifi = wifi;
        center.CameraCheck = camera;
        center.MinTimeOut = 10;
        center.MaxTimeOut = 30;
        center.DownloadTimeOut = 10;
        center.AutoDownload = true;
        center.RetryLimit = 2;
        center.CheckFileName = "CheckFile.json";
        // Both entries are the same server URL.
        center.WebPaths = new[] { serverUrl, serverUrl };
        // Only the model entry names an OS subfolder (Android). The audio and language entries
        // pass no OS, so their SubOSFolder is an empty array.
        center.DataURLInfo = new[]
        {
            Data("Model", "", "ModelList", "Model", "AssetBunldes", DownloadCenter.OSList.Android),
            Data("Audio", ".mp3", "AudioList", "Audio", "Audio"),
            Data("Language", ".json", "LanguageList", "Language", "Language"),
        };
        center.TextLog = textLog;

        loading.Center = center;
        loading.cover = cover;
        loading.Percent = percent;
        loading.LoadHint = loadHint;
        // SceneHint is a non-public instance field. If no field of that name exists, GetField
        // returns null and SetValue throws a NullReferenceException.
        typeof(LoadingScene_v2).GetField("SceneHint", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(loading, new[] { "Loading...", "Starting the camera..." });
        loading.NextScene = 1;
        // Scene 1 is the AR scene registered in Program, the same index as NextScene.
        loading.DownloadEndEvent.AddPersistentListener(() => loading.LoadGame(1));

        retry.MainCanvas = main;
        retry.LSV2 = loading;
        retry.Center = center;
        // Two groups: LostGroup offers only Retry, while RetryGroup also lets the user continue
        // with WindowsRetryAction(false).
        retry.ButtonGroup = new[]
        {
            Group(retry.transform, "LostGroup", "The content is missing or damaged.\nConnect to the network and retry.",
                ("Retry", () => retry.WindowsRetryAction(true))),
            Group(retry.transform, "RetryGroup", "The update could not be downloaded.\nRetry, or continue with the current content?",
                ("Retry", () => retry.WindowsRetryAction(true)), ("Continue", () => retry.WindowsRetryAction(false))),
        };

        wifi.LSV2 = loading;
        wifi.Center = center;
        wifi.RetryScript = retry;
        wifi.MainCanvas = main;
        wifi.ButtonGroup = new[]
        {
            Group(wifi.transform, "WifiGroup", "You are on mobile data.\nDownload the update anyway?",
                ("Continue", () => wifi.WindowsRetryAction(true)), ("Quit", () => wifi.WindowsRetryAction(false))),
        };

        camera.Center = center;
        camera.MainCanvas = main;
        camera.ButtonGroup = new[]
        {
            Group(camera.transform, "CameraGroup", "No camera can be used.\nAllow the camera for this app in the settings."),
        };
    }

    // A dialog panel, shrunk to nothing by its component until it pops up.
    static T Dialog<T>(string name, Transform parent) where T : MonoBehaviour
    {
        var panel = global::Build.Image(name, parent, 900, 600);
        panel.color = new Color(0.15f, 0.15f, 0.2f);
        var dialog = panel.gameObject.AddComponent<T>();
        // Each T used here must have a public instance field named RetryWindows that can hold a
        // Transform. Otherwise GetField returns null and this line throws.
        typeof(T).GetField("RetryWindows").SetValue(dialog, panel.transform);
        return dialog;
    }

    // One button group of a dialog: its message and its buttons side by side.
    static GameObject Group(Transform dialog, string name, string message, params (string name, UnityEngine.Events.UnityAction click)[] buttons)
    {
        var group = global::Build.Rect(name, dialog, 900, 600).gameObject;
        global::Build.Text("Message", group.transform, message, 800, 300, 0, 100);
        for (int i = 0; i < buttons.Length; i++)
        {
            // Buttons are spaced 350 apart and centred on the dialog. One button sits at x 0. Two
            // buttons give (0 - 0.5) * 350 = -175 and (1 - 0.5) * 350 = 175, leaving a gap of 50
            // between the 300-wide buttons.
            var button = global::Build.Button(buttons[i].name, group.transform, buttons[i].click, 300, 100, (i - (buttons.Length - 1) / 2f) * 350, -200);
            // The label shows the same text as the button's object name, which is the path that
            // the "tap" command finds.
            global::Build.Text("Label", button.transform, buttons[i].name, 300, 100);
        }
        group.SetActive(false);
        return group;
    }

    /// <summary>
    /// With no OS given, params makes os an empty array, not null.
    /// </summary>
    static DownloadCenter.DataTypeURL Data(string type, string extension, string json, string local, string web, params DownloadCenter.OSList[] os)
    {
        return new DownloadCenter.DataTypeURL
        {
            TypeName = type, FileNameExtension = extension, JsonName = json, LocalFolder = local, WebMainFolder = web, SubOSFolder = os,
        };
    }
}
