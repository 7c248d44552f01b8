// Issue 3: the loading scene (scene 0) as the example builds it: language pick, content update against a
// copy of stubs/server, the failure dialogs, the camera check, and the load of the AR scene (scene 1).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class Issue3LoadingTests : IClassFixture<ContentServer>, IDisposable
    {
        static readonly string Repo = SceneOne.RepoRoot();
        /// <summary>
        /// Dead is the address the tests use when no content server should answer. The server-down
        /// test expects three tries on it before the loading scene moves to the next server.
        /// </summary>
        const string Dead = "http://127.0.0.1:9/download/Tarot_AR";
        readonly ContentServer server;
        /// <summary>
        /// Each test instance gets its own temporary folder, named by a GUID in "N" form (32 hex
        /// digits, no hyphens). The folder holds both dataPath and persistentDataPath, so every
        /// test starts with an empty download cache, and Dispose deletes it.
        /// </summary>
        readonly string data = Path.Combine(Path.GetTempPath(), "tarot-i3-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Every Debug log line is collected here. Start clears the list, so assertions see only
        /// the current start and what follows it.
        /// </summary>
        readonly List<string> logs = new List<string>();
        readonly CultureInfo culture = CultureInfo.CurrentCulture;
        readonly SystemLanguage system = Application.systemLanguage;

        /// <summary>
        /// xUnit builds a new instance per test and shares one ContentServer across the class. The
        /// constructor resets the simulated engine globals to one default: Android, LAN reachable,
        /// camera present and granted, no quit requested. Tests change single values before calling
        /// Start.
        /// </summary>
        public Issue3LoadingTests(ContentServer server)
        {
            this.server = server;
            // Serve copies the stub content only when the server folder has no "download"
            // directory yet, so the shared fixture is filled once.
            Serve(server);
            Debug.OnLog += logs.Add;
            // A fixed culture keeps the locale-driven language pick independent of the machine
            // running the tests.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Application.platform = RuntimePlatform.Android;
            Application.dataPath = data + "/Data";
            Application.persistentDataPath = data + "/PersistentData";
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.QuitRequested = false;
            WebCamTexture.CameraAvailable = true;
            Permission.GrantOnRequest = true;
            Permission.Granted.Add(Permission.Camera);
            // The camera singleton outlives a test, so it is shut down here. Otherwise a camera
            // started by an earlier load would make later IsActive checks meaningless.
            Vuforia.CameraDevice.Instance.Deinit();
        }

        /// <summary>
        /// Dispose undoes the constructor's global changes. The platform goes back to Android
        /// because the language test sets WindowsEditor. Only IOException is swallowed when the
        /// temporary folder is deleted.
        /// </summary>
        public void Dispose()
        {
            Debug.OnLog -= logs.Add;
            CultureInfo.CurrentCulture = culture;
            Application.systemLanguage = system;
            Application.platform = RuntimePlatform.Android;
            PlayerLoop.Reset();
            try { Directory.Delete(data, true); } catch (IOException) { }
        }

        /// <summary>
        /// The path is appended to s.Url with no separator of its own. The tests then add
        /// "/CheckFile.json" and similar file paths to the result.
        /// </summary>
        string Url(ContentServer s) => s.Url + "download/Tarot_AR";
        /// <summary>
        /// The trailing slash lets the tests build cache paths by plain concatenation, e.g. Cache +
        /// "CheckFile.json".
        /// </summary>
        string Cache => data + "/PersistentData/Download/";
        /// <summary>
        /// Both lookups run on each use rather than being stored, because every Start loads scene 0
        /// again and replaces these objects.
        /// </summary>
        static DownloadCenter Center => UnityEngine.Object.FindObjectOfType<DownloadCenter>();
        static LoadingScene_v2 Loading => UnityEngine.Object.FindObjectOfType<LoadingScene_v2>();
        static GameObject Find(string path) => GameObject.Find(path);
        /// <summary>
        /// A dialog counts as open only when its scale is exactly one; the closed Wifi dialog is
        /// asserted at zero. If the path is not found, Find returns null and this throws.
        /// </summary>
        static bool Open(string dialog) => Find("Canvas/" + dialog).transform.localScale == Vector3.one;

        static void Serve(ContentServer s)
        {
            if (!Directory.Exists(Path.Combine(s.Folder, "download")))
                CopyTree(Path.Combine(Repo, "stubs/server"), s.Folder);
        }

        /// <summary>
        /// Only files are enumerated, so empty directories are not recreated. Each file keeps its
        /// path relative to from, and an existing target is overwritten.
        /// </summary>
        static void CopyTree(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        // A fresh start of the app: the engine state cleared, the two scenes registered, scene 0 loaded.
        void Start(string url, bool paced = true, bool oneLoad = false)
        {
            // Reset comes first so objects and timing from an earlier start cannot leak into the
            // new scene 0.
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = paced;
            // These static flags survive scene loads and tests, so each start sets them
            // explicitly. OneLoad set to true makes a later scene-0 load go on to scene 1 without
            // downloading.
            GlobalSetting.OneLoad = oneLoad;
            GlobalSetting.LanguageID = 0;
            CheckWifi.ContinueDownload = false;
            logs.Clear();
            Program.RegisterScenes(url);
            SceneManager.LoadScene(0);
            // One step leaves the loaded scene's objects in place before the test looks them up,
            // e.g. Loading right after Start.
            PlayerLoop.Step();
        }

        /// <summary>
        /// The helper asserts on what UIPointer.Tap returns, so a tap whose result is null fails
        /// here rather than passing silently.
        /// </summary>
        void Tap(string path) => Assert.NotNull(UIPointer.Tap(Find(path)));

        [Fact]
        public void GlobalSettingPicksTheLanguageFromTheSystemOrTheTestSetting()
        {
            // The loading scene on Android: the device locale decides (Chinese -> 1) and is shown.
            CultureInfo.CurrentCulture = new CultureInfo("zh-TW");
            // The system language is English while the locale is zh-TW. LanguageID 1 on Android
            // therefore shows that the locale wins there.
            Application.systemLanguage = SystemLanguage.English;
            Start(Dead, paced: false);
            Assert.Equal(1, GlobalSetting.LanguageID);
            Assert.Equal("Chinese", Find("Canvas/Main/TestText").GetComponent<Text>().text);

            // The object is built inactive so TestText, TestMode and TestLanguageID are set before
            // activation lets the component act. LanguageID is preset to -1 so the returned value
            // proves the component wrote it.
            int Pick(RuntimePlatform platform, bool testMode)
            {
                Application.platform = platform;
                GlobalSetting.LanguageID = -1;
                var go = new GameObject("setting");
                go.SetActive(false);
                var setting = go.AddComponent<GlobalSetting>();
                setting.TestText = new GameObject("text").AddComponent<Text>();
                setting.TestMode = testMode;
                setting.TestLanguageID = 1;
                go.SetActive(true);
                return GlobalSetting.LanguageID;
            }
            // Elsewhere the system language decides, not the locale; TestMode takes the test language.
            Assert.Equal(0, Pick(RuntimePlatform.WindowsEditor, testMode: false));
            // With TestMode set, even Android returns TestLanguageID (1) instead of the
            // locale-based pick.
            Assert.Equal(1, Pick(RuntimePlatform.Android, testMode: true));
        }

        [Fact]
        public void EmptyCacheDownloadsEverythingWithProgressAndCommitsIt()
        {
            // The screen is landscape only while Start runs. The assertion on matchWidthOrHeight
            // shows the scaler is set from the screen shape at start. The finally restores
            // portrait even if Start throws.
            Screen.width = 1920; Screen.height = 1080;
            try { Start(Url(server)); }
            finally { Screen.width = 1080; Screen.height = 1920; }
            Assert.Equal(1f, Find("Canvas").GetComponent<CanvasScaler>().matchWidthOrHeight);
            var hints = new List<string>();
            var percents = new List<string>();
            var alphas = new List<float>();
            CanvasGroup cover = Find("Canvas/Cover").GetComponent<CanvasGroup>();
            Text hint = Find("Canvas/Main/LoadHint").GetComponent<Text>(), percent = Find("Canvas/Main/Percent").GetComponent<Text>();
            bool ended = false;
            Loading.DownloadEndEvent.AddListener(() => ended = true);
            // The predicate samples the hint, the percentage and the cover alpha on each frame
            // until DownloadEndEvent fires, with a limit of 20 simulated seconds.
            Assert.True(PlayerLoop.RunUntil(() => { hints.Add(hint.text); percents.Add(percent.text); alphas.Add(cover.alpha); return ended; }, 20f));

            Assert.Equal("Update Complete", Center.Hint);
            Assert.True(Center.Completion);
            Assert.Contains(hints, h => h.StartsWith("Download File ("));
            Assert.Contains("Check File List...", hints);
            Assert.Equal("100", percent.text);
            // At least one sampled percentage lies strictly between empty/0 and 100, so progress
            // is reported during the download, not only at its end.
            Assert.Contains(percents, p => p != "" && p != "0" && p != "100");
            string served = Path.Combine(server.Folder, "download/Tarot_AR/");
            // The served "AssetBunldes" tree is stored under the cache's "Model" folder, compared
            // byte for byte.
            foreach (string file in new[] { "TP01/TP01_Android/tp01", "TM01/TM01_Android/tm01" })
                Assert.Equal(File.ReadAllBytes(served + "AssetBunldes/" + file), File.ReadAllBytes(Cache + "Model/" + file));
            foreach (string file in new[] { "Audio/TP02_VoiceTW.mp3", "Language/LoadLanguage.json" })
                Assert.Equal(File.ReadAllBytes(served + file), File.ReadAllBytes(Cache + file));
            Assert.Equal(File.ReadAllText(served + "CheckFile.json"), File.ReadAllText(Cache + "CheckFile.json"));
            Assert.True(File.Exists(Cache + "Model/ModelList.json"));
            // The temporary audio folder must be gone once the update is committed.
            Assert.False(Directory.Exists(Cache + "Audio/Temp"));
            // A full fetch from the stub server yields 14 log lines with this prefix.
            Assert.Equal(14, logs.Count(l => l.StartsWith("下載完成")));
            // The cover starts above 0.9 and the sampled alphas never rise, so the cover only
            // fades out during the download.
            Assert.True(alphas[0] > 0.9f && alphas.Last() < alphas[0]);
            Assert.Equal(alphas.OrderByDescending(a => a), alphas);
        }

        [Fact]
        public void FullCacheIsCheckedWithoutDownloadingAndAChangedFileAloneIsFetched()
        {
            // A private server is used so the files edited below never reach the shared fixture
            // folder; it is disposed at the end of the block.
            using (var changed = new ContentServer())
            {
                Serve(changed);
                Start(Url(changed));
                Assert.True(PlayerLoop.RunUntil(() => Center.Completion, 20f));

                // The second start runs against a full cache. It ends with "Check Complete" and no
                // "Download WebJson" log, so nothing is fetched.
                Start(Url(changed));
                Assert.True(PlayerLoop.RunUntil(() => Center.Completion, 20f));
                Assert.Equal("Check Complete", Center.Hint);
                Assert.DoesNotContain(logs, l => l.StartsWith("Download WebJson"));

                string served = Path.Combine(changed.Folder, "download/Tarot_AR/");
                File.WriteAllText(served + "Audio/TP01_VoiceEN.mp3", "length=3 new voice");
                // The folder's make_lists.py script runs on the edited content and is waited for
                // before CheckFile.json changes.
                System.Diagnostics.Process.Start("python3", new[] { Path.Combine(changed.Folder, "make_lists.py"), changed.Folder }).WaitForExit();
                // CheckFile.json is replaced with version 2, which the next start answers with
                // "Update Complete".
                File.WriteAllText(served + "CheckFile.json", "{\"Version\": \"2\"}");
                Start(Url(changed));
                Assert.True(PlayerLoop.RunUntil(() => Center.Completion, 20f));
                Assert.Equal("Update Complete", Center.Hint);
                // Exactly one download log appears, for the edited mp3, so unchanged files are not
                // fetched again.
                Assert.Equal(new[] { "下載完成： " + Url(changed) + "/Audio/TP01_VoiceEN.mp3 \n to \n 本地位置：" + Cache + "Audio/TP01_VoiceEN.mp3" },
                    logs.Where(l => l.StartsWith("下載完成")));
                Assert.Equal("length=3 new voice", File.ReadAllText(Cache + "Audio/TP01_VoiceEN.mp3"));
                Assert.Contains("\"2\"", File.ReadAllText(Cache + "CheckFile.json"));
                // A model that was not changed stays in the cache after the partial update.
                Assert.True(File.Exists(Cache + "Model/TP02/TP02_Android/tp02"));
            }
        }

        [Fact]
        public void ServerDownRetriesSwitchesServerThenTheDialogRetriesOrContinuesWithOldContent()
        {
            const string Other = "http://127.0.0.1:7/download/Tarot_AR";
            Directory.CreateDirectory(Cache);
            File.WriteAllText(Cache + "CheckFile.json", "{\"Version\": \"1\"}");
            Start(Dead, paced: false);
            // The second server path is replaced after Start so it fails too. The ports are ones
            // no test server listens on.
            Center.WebPaths[1] = Other;
            // Pacing is off, so 120 simulated seconds of retries pass without real waiting.
            Assert.True(PlayerLoop.RunUntil(() => Open("RetryWindows"), 120f));
            List<string> tried = logs.Where(l => l.StartsWith("Web Check Json URL :")).ToList();
            // The expected order is three attempts on Dead, then three on Other, each logged with
            // the check-file URL.
            Assert.Equal(Enumerable.Repeat(Dead, 3).Concat(Enumerable.Repeat(Other, 3)).Select(u => "Web Check Json URL :" + u + "/CheckFile.json"), tried);
            Assert.True(Find("Canvas/RetryWindows/RetryGroup").activeSelf);
            // GameObject.Find returns null for the other group, so only the matching group is
            // present and active.
            Assert.Null(Find("Canvas/RetryWindows/LostGroup"));
            // While the dialog is open, the main panel stops taking pointer input.
            Assert.False(Find("Canvas/Main").GetComponent<CanvasGroup>().blocksRaycasts);

            logs.Clear();
            Tap("Canvas/RetryWindows/RetryGroup/Retry");
            // Retry starts the cycle again from the first server (Dead).
            Assert.True(PlayerLoop.RunUntil(() => logs.Any(l => l.StartsWith("Web Check Json URL :" + Dead)), 5f));
            Assert.True(PlayerLoop.RunUntil(() => Open("RetryWindows"), 120f));
            // The retry runs the same cycle, giving six attempts again.
            Assert.Equal(6, logs.Count(l => l.StartsWith("Web Check Json URL :")));

            Tap("Canvas/RetryWindows/RetryGroup/Continue");
            // Continue finishes with the old content: oVer and Completion become true, and scene 1
            // loads.
            Assert.True(PlayerLoop.RunUntil(() => Center.oVer, 5f));
            Assert.True(Center.Completion);
            Assert.True(PlayerLoop.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1, 10f));

            // No local check file: the dialog asks only to retry.
            File.Delete(Cache + "CheckFile.json");
            Start(Dead, paced: false);
            Assert.True(PlayerLoop.RunUntil(() => Open("RetryWindows"), 120f));
            Assert.True(Find("Canvas/RetryWindows/LostGroup").activeSelf);
            Assert.Null(Find("Canvas/RetryWindows/RetryGroup"));
        }

        [Fact]
        public void MobileDataOpensTheWarningWhoseButtonsContinueOrQuit()
        {
            // Carrier data reachability opens the Wifi warning before any check request is sent.
            Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
            Start(Url(server));
            Assert.True(PlayerLoop.RunUntil(() => Open("WifiWindows"), 5f));
            Assert.DoesNotContain(logs, l => l.StartsWith("Web Check Json URL"));
            Tap("Canvas/WifiWindows/WifiGroup/Continue");
            Assert.True(PlayerLoop.RunUntil(() => Center.Completion, 20f));
            // After Continue, the update completes and the dialog is scaled to zero.
            Assert.Equal(Vector3.zero, Find("Canvas/WifiWindows").transform.localScale);

            Start(Url(server));
            Assert.True(PlayerLoop.RunUntil(() => Open("WifiWindows"), 5f));
            Tap("Canvas/WifiWindows/WifiGroup/Quit");
            // Quit sets the simulated quit request and leaves the update incomplete.
            Assert.True(PlayerLoop.RunUntil(() => Application.QuitRequested, 2f));
            Assert.False(Center.Completion);
        }

        [Fact]
        public void NoUsableCameraOpensTheCameraWarningAndHaltsTheUpdate()
        {
            // Each case starts scene 0 with the given camera state and checks that the warning and
            // the halted update go together. A removed permission stays removed for the following
            // cases.
            void Check(bool camera, bool granted, bool grantOnRequest, bool warned)
            {
                WebCamTexture.CameraAvailable = camera;
                if (!granted) Permission.Granted.Remove(Permission.Camera);
                Permission.GrantOnRequest = grantOnRequest;
                Start(Dead, paced: false);
                PlayerLoop.RunFor(1f);
                Assert.Equal(warned, Open("CameraWindows"));
                Assert.Equal(warned, Find("Canvas/CameraWindows/CameraGroup") != null);
                // CameraDetection.CamerStatus is false exactly when the warning shows, and then no
                // check request is logged.
                Assert.Equal(!warned, CameraDetection.CamerStatus);
                Assert.Equal(!warned, logs.Any(l => l.StartsWith("Web Check Json URL")));
                Assert.Equal(!warned, Find("Canvas/Main").GetComponent<CanvasGroup>().blocksRaycasts);
            }
            // Cases: no camera warns; camera with permission refused warns; camera with permission
            // granted on request proceeds.
            Check(camera: false, granted: true, grantOnRequest: true, warned: true);
            Check(camera: true, granted: false, grantOnRequest: false, warned: true);
            Check(camera: true, granted: false, grantOnRequest: true, warned: false);
        }

        [Fact]
        public void LoadGameLoadsTheARSceneAndASecondStartSkipsTheDownload()
        {
            Start(Url(server));
            Assert.True(PlayerLoop.RunUntil(() => Center.Completion, 20f));
            // Pacing is turned off after the download, so the count-up to scene 1 runs in
            // simulated time.
            PlayerLoop.RealTimePacing = false;
            Text percent = Find("Canvas/Main/Percent").GetComponent<Text>(), hint = Find("Canvas/Main/LoadHint").GetComponent<Text>();
            CanvasGroup cover = Find("Canvas/Cover").GetComponent<CanvasGroup>();
            var seen = new List<(string percent, float alpha)>();
            Assert.True(PlayerLoop.RunUntil(() => { seen.Add((percent.text, cover.alpha)); return SceneManager.GetActiveScene().buildIndex == 1; }, 10f));

            // The first samples still read "100" from the download. SkipWhile drops them up to the
            // first "1", so the list holds only the count-up for the scene load.
            List<float> counted = seen.Select(s => float.Parse(s.percent, CultureInfo.InvariantCulture)).SkipWhile(p => p != 1f).ToList();
            Assert.Equal(counted.OrderBy(p => p), counted);
            // The count runs through at least 100 sampled frames, ending at 100 with the cover
            // fully opaque.
            Assert.True(counted.Count >= 100);
            Assert.Equal(100f, counted.Last());
            Assert.Equal(1f, seen.Last().alpha);
            Assert.Contains(seen, s => s.alpha > 0f && s.alpha < 1f);
            Assert.Equal("Starting the camera...", hint.text);
            Assert.True(GlobalSetting.OneLoad);
            Assert.True(Vuforia.CameraDevice.Instance.IsActive());
            // Canvas is not found, so scene 0 has been replaced by scene 1.
            Assert.Null(Find("Canvas"));

            // Back to the loading scene (as the AR scene's return does): no download, straight on to scene 1.
            SceneManager.Register(0, "LoadingScene", () => LoadingScene.Build(Dead));
            SceneManager.LoadScene(0);
            PlayerLoop.Step();
            DownloadCenter center = Center;
            Assert.True(PlayerLoop.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1, 10f));
            Assert.False(center.Completion);
        }
    }
}
