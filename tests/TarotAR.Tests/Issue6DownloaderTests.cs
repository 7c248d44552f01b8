// Issue 6: the older content downloaders (JsonDownload, DownloadAudio, DownloadModel) and FileMD5, each put
// on a GameObject with its URL pointed at a content server serving a copy of stubs/server, frames paced
// to real time so that downloads behave as on a device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// xUnit builds one ContentServer for the whole class and passes it to every test instance.
    /// Tests edit or delete served files, so each constructor puts every stub file back.
    /// </summary>
    public class Issue6DownloaderTests : IClassFixture<ContentServer>, IDisposable
    {
        readonly ContentServer server;
        /// <summary>
        /// dataPath is root/app/Data and persistentDataPath is root/persist.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "tarot-issue6-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Every Debug message lands here. Tests clear the list before a run and then count entries
        /// by prefix, such as "nowVersion".
        /// </summary>
        readonly List<string> logs = new List<string>();

        public Issue6DownloaderTests(ContentServer server)
        {
            this.server = server;
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            // Real-time pacing means RunUntil timeouts are also wall-clock seconds. This gives the
            // HTTP server time to answer.
            PlayerLoop.RealTimePacing = true;
            Application.platform = RuntimePlatform.Android;
            Application.dataPath = Path.Combine(root, "app", "Data");
            Application.persistentDataPath = Path.Combine(root, "persist");
            // Only dataPath is created here. The download folders are left to the components under
            // test.
            Directory.CreateDirectory(Application.dataPath);
            // Debug.OnLog is static. The handler is removed in Dispose, or earlier tests' lists
            // would keep receiving messages.
            Debug.OnLog += logs.Add;
            // A fresh copy of the served content for each test (tests change or remove served files).
            string source = Path.Combine(SceneOne.RepoRoot(), "stubs", "server", "download");
            // Each file is put at "download/" plus its relative path with backslashes turned into
            // slashes, so Windows separators never end up in a URL.
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                server.Put("download/" + Path.GetRelativePath(source, file).Replace('\\', '/'), File.ReadAllBytes(file));
        }

        public void Dispose()
        {
            Debug.OnLog -= logs.Add;
            // The JsonDownload tests switch to WindowsEditor, and Application is static, so
            // Android is set back.
            Application.platform = RuntimePlatform.Android;
            // An IOException during cleanup is ignored, so cleanup never fails a test.
            try { Directory.Delete(root, true); } catch (IOException) { }
        }

        /// <summary>
        /// The server's on-disk copy of a file. Tests edit or delete it to change what the server
        /// returns.
        /// </summary>
        string Served(string path) => Path.Combine(server.Folder, "download", path);
        /// <summary>
        /// The Android download cache that DownloadAudio and DownloadModel write to.
        /// </summary>
        string Cache(string path) => Path.Combine(Application.persistentDataPath, "Download", path);

        static readonly string[] Voices = { "TP01_VoiceEN", "TP01_VoiceTW", "TP02_VoiceEN", "TP02_VoiceTW", "TM01_VoiceEN", "TM01_VoiceTW" };
        static readonly string[] Models = { "TP01", "TP02", "TM01" };

        /// <summary>
        /// Bundle("TP01", "Android") gives "TP01/TP01_Android/tp01".
        /// </summary>
        static string Bundle(string name, string os) => name + "/" + name + "_" + os + "/" + name.ToLower();

        // JsonDownload reads its cache through file:// URLs only on the Windows editor (AsWindowsPath), so it runs as that.
        JsonDownload StartJsonDownload()
        {
            Application.platform = RuntimePlatform.WindowsEditor;
            var json = new GameObject("json").AddComponent<JsonDownload>();
            // No start method is called. The tests rely on the component starting on its own
            // during the frames run afterwards.
            json.DownloadWebURL = server.Url + "download/Tarot_AR";
            return json;
        }

        /// <summary>
        /// On the Windows editor the cache sits in a Download folder next to Data:
        /// root/app/Download.
        /// </summary>
        string EditorCache(string path) => Path.Combine(root, "app", "Download", path);

        /// <summary>
        /// The tests take a saved model list with no Temp copy left beside it as the sign that a
        /// run has finished.
        /// </summary>
        bool JsonDownloadDone() => File.Exists(EditorCache("Windows_ModelList.json")) && !File.Exists(EditorCache("TempWindows_ModelList.json"));

        [Fact]
        public void JsonDownloadFetchesListsAndFilesIntoTheCache()
        {
            StartJsonDownload();
            Assert.True(PlayerLoop.RunUntil(JsonDownloadDone, 20f));

            // Voices and Windows bundles are compared byte for byte. Served bundles sit under
            // AssetBunldes, cached ones under Model.
            foreach (string v in Voices)
                Assert.Equal(File.ReadAllBytes(Served("Tarot_AR/Audio/" + v + ".mp3")), File.ReadAllBytes(EditorCache("Audio/" + v + ".mp3")));
            foreach (string m in Models)
                Assert.Equal(File.ReadAllBytes(Served("Tarot_AR/AssetBunldes/" + Bundle(m, "Windows"))), File.ReadAllBytes(EditorCache("Model/" + Bundle(m, "Windows"))));
            Assert.Equal(File.ReadAllText(Served("Tarot_AR/Audio/AudioList.json")), File.ReadAllText(EditorCache("AudioList.json")));
            Assert.Equal(File.ReadAllText(Served("Tarot_AR/AssetBunldes/Windows_ModelList.json")), File.ReadAllText(EditorCache("Windows_ModelList.json")));
            // No Temp audio list is left behind.
            Assert.False(File.Exists(EditorCache("TempAudioList.json")));
        }

        [Fact]
        public void JsonDownloadChecksFilesOnlyWhenTheListVersionChangesAndFetchesOnlyTheChangedOnes()
        {
            StartJsonDownload();
            Assert.True(PlayerLoop.RunUntil(JsonDownloadDone, 20f));
            // One cached voice is overwritten and one cached bundle is deleted before a rerun.
            File.WriteAllText(EditorCache("Audio/TP02_VoiceTW.mp3"), "changed");
            File.Delete(EditorCache("Model/" + Bundle("TM01", "Windows")));

            // Same versions: the cached files are not checked.
            logs.Clear();
            StartJsonDownload();
            // Two "nowVersion" logs, one per list, show both versions were compared. The extra 0.2
            // s gives any stray fetch time to log. With unchanged versions, the overwritten voice
            // is kept and nothing logs completion.
            Assert.True(PlayerLoop.RunUntil(() => logs.Count(l => l.StartsWith("nowVersion")) == 2 && JsonDownloadDone(), 20f));
            PlayerLoop.RunFor(0.2f);
            Assert.Equal("changed", File.ReadAllText(EditorCache("Audio/TP02_VoiceTW.mp3")));
            Assert.DoesNotContain(logs, l => l.StartsWith("下載完成"));

            // New versions: only the changed and the missing file are fetched again.
            foreach (string list in new[] { "Tarot_AR/Audio/AudioList.json", "Tarot_AR/AssetBunldes/Windows_ModelList.json" })
                File.WriteAllText(Served(list), File.ReadAllText(Served(list)).Replace("\"Version\": \"1\"", "\"Version\": \"2\""));
            logs.Clear();
            StartJsonDownload();
            Assert.True(PlayerLoop.RunUntil(() => logs.Count(l => l.StartsWith("nowVersion")) == 2 && JsonDownloadDone(), 20f));
            Assert.Equal(new[] { "TP02_VoiceTW.mp3", "tm01" }, logs.Where(l => l.StartsWith("下載完成")).Select(Path.GetFileName));
            Assert.Equal(File.ReadAllBytes(Served("Tarot_AR/Audio/TP02_VoiceTW.mp3")), File.ReadAllBytes(EditorCache("Audio/TP02_VoiceTW.mp3")));
            Assert.True(File.Exists(EditorCache("Model/" + Bundle("TM01", "Windows"))));
            Assert.Contains("\"Version\": \"2\"", File.ReadAllText(EditorCache("AudioList.json")));
        }

        [Fact]
        public void JsonDownloadKeepsTheCachedListAndFileWhenTheirDownloadFails()
        {
            StartJsonDownload();
            Assert.True(PlayerLoop.RunUntil(JsonDownloadDone, 20f));
            string list = File.ReadAllText(Served("Tarot_AR/Audio/AudioList.json"));
            byte[] voice = File.ReadAllBytes(Served("Tarot_AR/Audio/TP02_VoiceTW.mp3"));

            // The audio list is missing on the server: the saved list stays.
            File.Delete(Served("Tarot_AR/Audio/AudioList.json"));
            logs.Clear();
            StartJsonDownload();
            Assert.True(PlayerLoop.RunUntil(() => logs.Count(l => l.StartsWith("nowVersion")) == 2 && JsonDownloadDone(), 20f));
            Assert.Equal(list, File.ReadAllText(EditorCache("AudioList.json")));

            // A new list whose changed voice fails to download: the cached voice and list stay.
            File.WriteAllText(Served("Tarot_AR/Audio/AudioList.json"), list.Replace("\"Version\": \"1\"", "\"Version\": \"2\"").Replace("v9jWOjVeNNolBWAPurKUhQ==", "changed"));
            File.Delete(Served("Tarot_AR/Audio/TP02_VoiceTW.mp3"));
            logs.Clear();
            StartJsonDownload();
            Assert.True(PlayerLoop.RunUntil(() => logs.Count(l => l.StartsWith("nowVersion")) == 2, 20f));
            PlayerLoop.RunFor(1f);
            Assert.Equal(voice, File.ReadAllBytes(EditorCache("Audio/TP02_VoiceTW.mp3")));
            Assert.Equal(list, File.ReadAllText(EditorCache("AudioList.json")));
        }

        /// <summary>
        /// This helper neither sets waitDownload nor calls a start method. UpdateListFinal counts
        /// finished runs through the callback.
        /// </summary>
        DownloadAudio StartDownloadAudio(Action final)
        {
            var audio = new GameObject("audio").AddComponent<DownloadAudio>();
            audio.DownloadWebURL = server.Url + "download/Tarot_AR_test/Audio";
            audio.NetDownload = true;
            audio.UpdateListFinal.AddListener(() => final());
            return audio;
        }

        [Fact]
        public void DownloadAudioWaitsForTheCallerThenFetchesTheMusicAndLoadsAVoice()
        {
            int finals = 0;
            DownloadAudio audio = StartDownloadAudio(() => finals++);
            // With waitDownload false, nothing is fetched in 0.5 s and no final fires. Setting it
            // true lets the run go on.
            PlayerLoop.RunFor(0.5f);
            Assert.Equal(0, finals);
            Assert.Empty(Directory.GetFiles(Cache("Audio")));

            audio.waitDownload = true;
            Assert.True(PlayerLoop.RunUntil(() => finals == 1, 20f));
            foreach (string v in Voices)
                Assert.Equal(File.ReadAllBytes(Served("Tarot_AR_test/Audio/" + v + ".mp3")), File.ReadAllBytes(Cache("Audio/" + v + ".mp3")));
            Assert.Equal(File.ReadAllText(Served("Tarot_AR_test/Audio/MusicList.json")), File.ReadAllText(Cache("MusicList.json")));
            Assert.False(File.Exists(Cache("MusicTempList.json")));
            // On success, DataProgress ends at 100, the hint shows completion, and the temp list
            // is gone once MusicList.json is saved.
            Assert.Equal(100f, audio.DataProgress);
            Assert.Equal("Audio Download Completion...", audio.Hint);

            // StartlocalDownload loads PackageName from the cache into AssetsAudio. Here that is
            // the 3-second clip named TP01_VoiceEN.
            audio.PackageName = "TP01_VoiceEN";
            audio.StartlocalDownload();
            Assert.True(PlayerLoop.RunUntil(() => audio.AssetsComplete, 5f));
            Assert.Equal("TP01_VoiceEN", audio.AssetsAudio.name);
            Assert.Equal(3f, audio.AssetsAudio.length);
        }

        [Fact]
        public void DownloadAudioKeepsTheOldListWhenAServerFileIsMissingAndFetchesItNextTime()
        {
            // With one served voice removed, the run stops at the disconnection hint. No final
            // fires and no list is saved, although TP01_VoiceTW is already cached.
            File.Delete(Served("Tarot_AR_test/Audio/TP02_VoiceEN.mp3"));
            int finals = 0;
            DownloadAudio audio = StartDownloadAudio(() => finals++);
            audio.waitDownload = true;
            Assert.True(PlayerLoop.RunUntil(() => audio.Hint == "Internet is diconnected", 20f));
            PlayerLoop.RunFor(0.2f);
            Assert.Equal(0, finals);
            Assert.False(File.Exists(Cache("MusicList.json")));
            Assert.True(File.Exists(Cache("Audio/TP01_VoiceTW.mp3")));
            Assert.False(File.Exists(Cache("Audio/TP02_VoiceEN.mp3")));

            // The file is put back. Because the old list was never replaced, a fresh run fetches
            // it and then saves MusicList.json.
            server.Put("download/Tarot_AR_test/Audio/TP02_VoiceEN.mp3", File.ReadAllBytes(Path.Combine(SceneOne.RepoRoot(), "stubs/server/download/Tarot_AR_test/Audio/TP02_VoiceEN.mp3")));
            audio = StartDownloadAudio(() => finals++);
            audio.waitDownload = true;
            Assert.True(PlayerLoop.RunUntil(() => finals == 1, 20f));
            Assert.True(File.Exists(Cache("Audio/TP02_VoiceEN.mp3")));
            Assert.True(File.Exists(Cache("MusicList.json")));
        }

        [Fact]
        public void DownloadAudioReportsAFailedListTakesIDsThatAreNotPositionsAndFindsALostCachedFile()
        {
            // No list on the server: no connection is reported.
            File.Move(Served("Tarot_AR_test/Audio/MusicList.json"), Served("Tarot_AR_test/Audio/MusicList.old"));
            int finals = 0;
            DownloadAudio audio = StartDownloadAudio(() => finals++);
            audio.waitDownload = true;
            Assert.True(PlayerLoop.RunUntil(() => audio.Hint == "Internet is diconnected", 5f));
            Assert.False(File.Exists(Cache("MusicTempList.json")));

            // List IDs counted from 1: every file is fetched.
            string list = File.ReadAllText(Served("Tarot_AR_test/Audio/MusicList.old"));
            // IDs 0–5 become 1–6. The loop counts down so each ID moves once: counting up, 0 would
            // become 1 and then 2.
            for (int id = 5; id >= 0; id--)
                list = list.Replace("\"ID\": " + id + ",", "\"ID\": " + (id + 1) + ",");
            File.WriteAllText(Served("Tarot_AR_test/Audio/MusicList.json"), list);
            StartDownloadAudio(() => finals++).waitDownload = true;
            Assert.True(PlayerLoop.RunUntil(() => finals == 1, 20f));
            foreach (string v in Voices)
                Assert.Equal(File.ReadAllBytes(Served("Tarot_AR_test/Audio/" + v + ".mp3")), File.ReadAllBytes(Cache("Audio/" + v + ".mp3")));

            // A cached file lost since: the check fails and the voice does not load.
            File.Delete(Cache("Audio/TP01_VoiceEN.mp3"));
            audio = StartDownloadAudio(() => finals++);
            audio.waitDownload = true;
            Assert.True(PlayerLoop.RunUntil(() => audio.Hint == "Audio Data ERROR " || finals == 2, 20f));
            Assert.Equal(1, finals);
            audio.PackageName = "TP01_VoiceEN";
            audio.StartlocalDownload();
            PlayerLoop.RunFor(0.2f);
            Assert.False(audio.AssetsComplete);
        }

        /// <summary>
        /// Unlike the audio helper, this one calls StartDownload itself.
        /// </summary>
        DownloadModel StartDownloadModel(Action final)
        {
            var model = new GameObject("model").AddComponent<DownloadModel>();
            model.DownloadWebURL = server.Url + "download/Tarot_AR_test/AssetBunldes";
            model.DownloadSubFolder = "Model";
            model.NetDownload = true;
            model.UpdateListFinal.AddListener(() => final());
            model.StartDownload();
            return model;
        }

        [Fact]
        public void DownloadModelWaitsForTheCallerFetchesTheBundlesAndLoadsOneFromTheCache()
        {
            int finals = 0;
            DownloadModel model = StartDownloadModel(() => finals++);
            // The first fetch of a run may take longer than a fixed wait, so the list check is awaited.
            Assert.True(PlayerLoop.RunUntil(() => model.Hint == "Download：3", 10f));
            // Hint reports three bundles to fetch and stays there, with no final, until
            // waitDownload is set.
            PlayerLoop.RunFor(0.5f);
            Assert.Equal(0, finals);
            Assert.Equal("Download：3", model.Hint);

            model.waitDownload = true;
            Assert.True(PlayerLoop.RunUntil(() => finals == 1, 20f));
            foreach (string m in Models)
                Assert.Equal(File.ReadAllBytes(Served("Tarot_AR_test/AssetBunldes/" + Bundle(m, "Android"))), File.ReadAllBytes(Cache("Model/" + Bundle(m, "Android"))));
            // SuccessList records ID and file name in list order. ErrorList is empty and Retry is
            // false.
            Assert.Equal(new[] { "0:TP01", "1:TP02", "2:TM01" }, model.SuccessList.Select(s => s.ID + ":" + s.FileName));
            Assert.Empty(model.ErrorList);
            Assert.False(model.Retry);
            Assert.Equal("Update Completion", model.Hint);
            Assert.Equal(File.ReadAllText(Served("Tarot_AR_test/AssetBunldes/Android_ModelList.json")), File.ReadAllText(Cache("Android_ModelList.json")));

            // A second DownloadModel with localLoad loads TP02 from Download/Model as a GameObject
            // with a MeshRenderer.
            DownloadModel local = StartLocalModel("TP02");
            Assert.True(PlayerLoop.RunUntil(() => local.AssetsComplete, 5f));
            var loaded = Assert.IsType<GameObject>(local.Assets);
            Assert.Equal("TP02", loaded.name);
            Assert.NotNull(loaded.GetComponent<MeshRenderer>());

            // Destroy is deferred. After two Steps, the loaded object compares equal to null
            // through Unity's == overload, so it was destroyed along with its loader.
            UnityEngine.Object.Destroy(local.gameObject);
            PlayerLoop.Step();
            PlayerLoop.Step();
            Assert.True(loaded == null);
        }

        [Fact]
        public void DownloadModelRefetchesChangedBundlesListsMissingOnesAsErrorsAndFlagsLostCacheFiles()
        {
            int finals = 0;
            StartDownloadModel(() => finals++).waitDownload = true;
            Assert.True(PlayerLoop.RunUntil(() => finals == 1, 20f));

            // A changed cached bundle is fetched again on its own.
            File.WriteAllText(Cache("Model/" + Bundle("TP01", "Android")), "GameObject Old");
            DownloadModel model = StartDownloadModel(() => finals++);
            model.waitDownload = true;
            Assert.True(PlayerLoop.RunUntil(() => finals == 2, 20f));
            Assert.Equal(new[] { "0:TP01" }, model.SuccessList.Select(s => s.ID + ":" + s.FileName));
            Assert.Equal(File.ReadAllBytes(Served("Tarot_AR_test/AssetBunldes/" + Bundle("TP01", "Android"))), File.ReadAllBytes(Cache("Model/" + Bundle("TP01", "Android"))));

            // A bundle missing on the server: error list, Retry, the cached list is not replaced.
            File.Delete(Cache("Model/" + Bundle("TM01", "Android")));
            File.Delete(Served("Tarot_AR_test/AssetBunldes/" + Bundle("TM01", "Android")));
            File.WriteAllText(Served("Tarot_AR_test/AssetBunldes/Android_ModelList.json"),
                File.ReadAllText(Served("Tarot_AR_test/AssetBunldes/Android_ModelList.json")).Replace("\"Version\": \"1\"", "\"Version\": \"2\""));
            model = StartDownloadModel(() => finals++);
            model.waitDownload = true;
            Assert.True(PlayerLoop.RunUntil(() => finals == 3, 20f));
            Assert.True(model.Retry);
            Assert.Equal(new[] { "2:Server File TM01 Link Error" }, model.ErrorList.Select(e => e.ID + ":" + e.ErrorHint));
            Assert.DoesNotContain("\"Version\": \"2\"", File.ReadAllText(Cache("Android_ModelList.json")));
            Assert.False(File.Exists(Cache("Model/" + Bundle("TM01", "Android"))));

            // Loading a model whose cached bundle is lost.
            File.Delete(Cache("Model/" + Bundle("TP02", "Android")));
            DownloadModel local = StartLocalModel("TP02");
            Assert.True(PlayerLoop.RunUntil(() => local.FileLost, 5f));
            Assert.Equal("TP02 Lost", local.Hint);
            Assert.False(local.AssetsComplete);
        }

        /// <summary>
        /// No URL is set. Only the subfolder, localLoad and PackageName decide what is read from
        /// the cache.
        /// </summary>
        static DownloadModel StartLocalModel(string packageName)
        {
            var local = new GameObject("local").AddComponent<DownloadModel>();
            local.DownloadSubFolder = "Model";
            local.localLoad = true;
            local.PackageName = packageName;
            local.StartDownload();
            return local;
        }

        [Fact]
        public void DownloadModelTakesIDsThatAreNotPositionsAndFlagsAnUnreadableCachedBundle()
        {
            string list = Served("Tarot_AR_test/AssetBunldes/Android_ModelList.json");
            // The replacements run 2→3, then 1→2, then 0→1, so no ID is shifted twice. The list
            // ends with IDs 1, 2 and 3 at positions 0, 1 and 2.
            File.WriteAllText(list, File.ReadAllText(list).Replace("\"ID\": 2,", "\"ID\": 3,").Replace("\"ID\": 1,", "\"ID\": 2,").Replace("\"ID\": 0,", "\"ID\": 1,"));
            int finals = 0;
            DownloadModel model = StartDownloadModel(() => finals++);
            model.waitDownload = true;
            Assert.True(PlayerLoop.RunUntil(() => finals == 1, 20f));
            Assert.Equal(new[] { "1:TP01", "2:TP02", "3:TM01" }, model.SuccessList.Select(s => s.ID + ":" + s.FileName));
            foreach (string m in Models)
                Assert.Equal(File.ReadAllBytes(Served("Tarot_AR_test/AssetBunldes/" + Bundle(m, "Android"))), File.ReadAllBytes(Cache("Model/" + Bundle(m, "Android"))));

            // A cached file holding plain text instead of a bundle is reported the same way as a
            // deleted one: FileLost with "TP02 Lost".
            File.WriteAllText(Cache("Model/" + Bundle("TP02", "Android")), "not a bundle");
            DownloadModel local = StartLocalModel("TP02");
            Assert.True(PlayerLoop.RunUntil(() => local.FileLost, 5f));
            Assert.Equal("TP02 Lost", local.Hint);
        }

        [Fact]
        public void FileMD5GivesTheHexHashOfATextAndVerifiesIt()
        {
            var md5 = new GameObject("md5").AddComponent<FileMD5>();
            // getMd5Hash returns the lowercase hex MD5 of the text. verifyMd5Hash accepts the same
            // hash in uppercase and rejects a different text.
            Assert.Equal("5d41402abc4b2a76b9719d911017c592", md5.getMd5Hash("hello"));
            Assert.True(md5.verifyMd5Hash("hello", "5D41402ABC4B2A76B9719D911017C592"));
            Assert.False(md5.verifyMd5Hash("hello!", "5d41402abc4b2a76b9719d911017c592"));
        }
    }
}
