// Issue 2: WWWDownload and the WWW*Loader components against a local content server and local files,
// on the stand-in's player loop paced to real time (downloads and time-outs as on a device).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using BelteMex.Extension;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// xUnit shares one ContentServer across these tests but builds a new instance per test, so the
    /// constructor resets the player loop and opens a fresh silent listener, which Dispose stops.
    /// </summary>
    public class WebLoaderTests : IClassFixture<ContentServer>, IDisposable
    {
        readonly ContentServer server;
        // Accepts connections but never answers: a download from it can only time out.
        readonly TcpListener silent = new TcpListener(IPAddress.Loopback, 0);

        public WebLoaderTests(ContentServer server)
        {
            this.server = server;
            silent.Start();
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = true;
        }

        public void Dispose() => silent.Stop();

        /// <summary>
        /// Port 0 let the OS choose a free port at Start; the URL reads it back from LocalEndpoint,
        /// so it is valid only after the constructor started the listener.
        /// </summary>
        string SilentUrl => "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/never";

        [Fact]
        public void WWWDownloadEndsInSuccessErrorOrTimeout()
        {
            var host = new GameObject("host").AddComponent<Host>();
            string body = string.Concat(Enumerable.Repeat("0123456789", 200000));
            var ok = new WWWDownload { URL = server.Put("data/list.json", body) };
            var progress = new List<float>();
            ok.OnPrgress = progress.Add;
            var missing = new WWWDownload { URL = server.Url + "data/none.json" };
            var stuck = new WWWDownload { URL = SilentUrl, TimeOut = 0.5f };

            host.StartCoroutine(ok.StartDownload());
            // The missing file runs through GetEnumerator rather than StartDownload; all three run
            // as coroutines on one host at the same time.
            host.StartCoroutine(missing.GetEnumerator());
            host.StartCoroutine(stuck.StartDownload());
            // The loop stops once no download is left Unknown, and the assertion fails if that
            // takes more than 20 seconds.
            Assert.True(PlayerLoop.RunUntil(() => new[] { ok, missing, stuck }.All(d => d.Result != WWWDownload.DownloadResult.Unknown), 20f));

            Assert.Equal(WWWDownload.DownloadResult.Success, ok.Result);
            Assert.Equal(body, ok.WWW.text);
            // Progress is first reported as 0 and never goes down afterwards, since the list must
            // already be sorted.
            Assert.Equal(0f, progress[0]);
            Assert.Equal(progress.OrderBy(p => p), progress);
            Assert.Equal(WWWDownload.DownloadResult.Error, missing.Result);
            Assert.Equal("404 File not found", missing.ErrorMessage);
            Assert.Equal(WWWDownload.DownloadResult.Timeout, stuck.Result);
            // The timed-out request still holds its WWW, and the test disposes of it itself.
            stuck.WWW.Dispose();
        }

        [Fact]
        public void TextLoaderAppliesLoadingThenTextOrErrorPlaceholder()
        {
            var good = new GameObject("good").AddComponent<WWWTextLoader>();
            good.URL = server.Put("hello.txt", "hello world");
            good.LoadingData = "loading";
            good.AutoDestroyGameObject = true;
            var bad = new GameObject("bad").AddComponent<WWWTextLoader>();
            bad.URL = server.Url + "none.txt";
            bad.UseTextAsset = true;
            bad.LoadingAsset = new TextAsset("loading asset");
            bad.ErrorAsset = new TextAsset("error asset");
            var goodGot = new List<string>();
            var badGot = new List<string>();
            good.OnApply.AddListener(goodGot.Add);
            bad.OnApply.AddListener(badGot.Add);

            // Neither loader has been asked to start, so for 0.2 s nothing is applied; setting
            // StartLoad on both then begins them together.
            PlayerLoop.RunFor(0.2f);
            Assert.Empty(goodGot);
            good.StartLoad = bad.StartLoad = true;
            // Result starts as an empty string and is set when a loader ends; one more Step lets
            // the good object's AutoDestroyGameObject destruction take effect.
            Assert.True(PlayerLoop.RunUntil(() => good.Result != "" && bad.Result != "", 20f));
            PlayerLoop.Step();

            // Each loader applies twice: first the loading placeholder, then the text or, after an
            // error, the error placeholder.
            Assert.Equal(new[] { "loading", "hello world" }, goodGot);
            Assert.True(good == null);
            // With UseTextAsset the placeholders come from LoadingAsset and ErrorAsset.
            Assert.Equal(new[] { "loading asset", "error asset" }, badGot);
            Assert.Equal(("error", "404 File not found"), (bad.Result, bad.Error));
            // The failed loader never set AutoDestroyGameObject, so its object remains.
            Assert.True(bad != null);
        }

        [Fact]
        public void TextureLoaderAppliesTheDownloadedImageOrErrorDataOnTimeout()
        {
            var loading = new Texture2D(1, 1);
            var error = new Texture2D(1, 1);
            var png = new Texture2D(3, 5).EncodeToPNG();
            var good = new GameObject("good").AddComponent<WWWTextureLoader>();
            good.URL = server.Put("img/card.png", png);
            var late = new GameObject("late").AddComponent<WWWTextureLoader>();
            late.URL = SilentUrl;
            late.TimeOut = 0.3f;
            foreach (var l in new[] { good, late })
            {
                l.LoadingData = loading;
                l.ErrorData = error;
                l.StartLoad = true;
            }
            var goodTex = new List<Texture2D>();
            var lateTex = new List<Texture2D>();
            var goodRes = new List<UnityEngine.Object>();
            good.OnApplyTexture.AddListener(goodTex.Add);
            good.OnApplyResource.AddListener(goodRes.Add);
            late.OnApplyTexture.AddListener(lateTex.Add);

            Assert.True(PlayerLoop.RunUntil(() => good.Result != "" && late.Result != "", 20f));
            Assert.Equal("success", good.Result);
            // The first texture applied is the loading one; the second is the decoded 3 by 5 PNG,
            // and that same object is the second one sent through OnApplyResource.
            Assert.Same(loading, goodTex[0]);
            Assert.Equal((3, 5), (goodTex[1].width, goodTex[1].height));
            Assert.Equal(2, goodRes.Count);
            Assert.IsType<Texture2D>(goodRes[1]);
            Assert.Same(goodTex[1], goodRes[1]);  // one texture made per download
            Assert.Equal("timeout", late.Result);
            Assert.Equal("", late.Error);  // a timeout leaves Error as it was
            // On timeout the late loader applies the loading texture and then the error texture.
            Assert.Equal(new[] { loading, error }, lateTex);
        }

        [Fact]
        public void FileLoaderLoadsEachKindAndLoopsWhileAListenerAsks()
        {
            var loader = new GameObject("files").AddComponent<WWWFileLoader>();
            loader.URL = server.Put("page.txt", "page text");
            int starts = 0, finishes = 0;
            loader.OnStartLoadFile.AddListener(() => starts++);
            // The finish listener sets Loop only on the first finish, so exactly one more pass
            // runs: two starts, two finishes.
            loader.OnFinishLoadFile.AddListener(() => { if (++finishes == 1) loader.Loop = true; });

            loader.StartLoad();
            Assert.True(loader.IsStarted);
            Assert.True(PlayerLoop.RunUntil(() => loader.IsDone && finishes == 2, 20f));
            Assert.Equal(2, starts);
            Assert.True(loader.Result);
            Assert.Equal("page text", loader.GetLoadedData(WWWFileLoader.ResourceType.Text));
            // Progress stands at 1 after a successful load.
            Assert.Equal(1f, loader.Progress);

            // A local voice file loads as the clip of that file.
            string dir = Path.Combine(server.Folder, "local");
            Directory.CreateDirectory(dir);
            // The file holds placeholder text; only the clip's name, the file name without its
            // extension, is checked.
            File.WriteAllText(Path.Combine(dir, "C01_VoiceEN.mp3"), "ID3 placeholder\nlength=2.5\n");
            loader.URL = "file://" + Path.Combine(dir, "C01_VoiceEN.mp3");
            loader.StartLoad();
            Assert.True(PlayerLoop.RunUntil(() => loader.IsDone, 5f));
            var clip = (AudioClip)loader.GetLoadedData(WWWFileLoader.ResourceType.Audio);
            Assert.Equal("C01_VoiceEN", clip.name);

            loader.URL = "file://" + Path.Combine(dir, "missing.mp3");
            loader.StartLoad();
            Assert.True(PlayerLoop.RunUntil(() => loader.IsDone, 5f));
            Assert.False(loader.Result);
            Assert.False(string.IsNullOrEmpty(loader.ErrorInfo));
            // A missing local file gives Result false, a non-empty ErrorInfo and no bytes.
            Assert.Null(loader.GetLoadedData(WWWFileLoader.ResourceType.Bytes));

            // An empty URL finishes at once without a request.
            loader.URL = "";
            loader.StartLoad();
            Assert.True(loader.IsDone);
            Assert.False(loader.Result);
        }

        [Fact]
        public void FileLoaderLoadsAgainAfterItsObjectWasDeactivatedMidLoad()
        {
            var loader = new GameObject("files").AddComponent<WWWFileLoader>();
            loader.URL = SilentUrl;
            // The silent URL never answers, so the load is still under way when the object is
            // switched off and on; a new StartLoad must then still finish.
            loader.StartLoad();
            PlayerLoop.RunFor(0.1f);
            loader.gameObject.SetActive(false);
            loader.gameObject.SetActive(true);

            loader.URL = server.Put("again.txt", "again");
            loader.StartLoad();
            Assert.True(PlayerLoop.RunUntil(() => loader.IsDone, 20f));
            Assert.Equal("again", loader.GetLoadedData(WWWFileLoader.ResourceType.Text));
        }
    }
}
