// WebGLFontLoader starts its AssetBundleResourceLoader and, when the bundle is loaded, gives every Text
// that uses the Arial font the bundle's "webglfont".
using System.IO;
using BelteMex;
using BelteMex.AssetBundleLib;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class WebGLFontLoaderTests
    {
        [Fact]
        public void TextsUsingArialTakeTheLoadedFont()
        {
            // The loop runs without real-time pacing; WaitForLoad sleeps 5 ms between steps
            // instead, for at most 400 steps, about two seconds.
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
            string bundle = Path.Combine(Path.GetTempPath(), "webglfont-" + System.Guid.NewGuid() + ".bundle");
            // The bundle file lists one asset per line as type and name; the Font named webglfont
            // is the one the test expects to see applied.
            File.WriteAllText(bundle, "Font webglfont\nTexture2D other\n");
            try
            {
                var arial = new Font { name = "Arial" };
                var other = new Font { name = "Other" };
                Text Label(string name, Font font, bool active)
                {
                    var go = new GameObject(name, typeof(RectTransform));
                    go.SetActive(active);
                    var text = go.AddComponent<Text>();
                    text.font = font;
                    return text;
                }
                // An inactive Text using Arial must also get the new font, and a Text on another
                // font must keep its own.
                var shown = Label("shown", arial, true);
                var hidden = Label("hidden", arial, false);
                var kept = Label("kept", other, true);
                var go2 = new GameObject("fonts");
                // The object starts inactive so the URL and listener are in place first;
                // activating it starts the load with no StartLoad call.
                go2.SetActive(false);
                var loader = go2.AddComponent<AssetBundleResourceLoader>();
                loader.URL = new System.Uri(bundle).AbsoluteUri;
                var fonts = go2.AddComponent<WebGLFontLoader>();
                fonts.Arial = arial;
                // Final is the step that swaps the fonts, and it runs only when the loader reports
                // that it has finished.
                loader.OnFinishLoad.AddPersistentListener(fonts.Final);
                void WaitForLoad()
                {
                    for (int i = 0; i < 400 && !loader.IsDone; i++)
                    {
                        PlayerLoop.Step();
                        System.Threading.Thread.Sleep(5);
                    }
                }
                go2.SetActive(true);
                WaitForLoad();
                Assert.True(loader.IsDone);
                Assert.Equal("webglfont", shown.font.name);
                Assert.Same(shown.font, hidden.font);
                Assert.Same(other, kept.font);

                // A second load, from another URL over HTTP, loads again and swaps the font once more.
                using var server = new ContentServer();
                loader.URL = server.Put("second.bundle", "Font webglfont\n");
                // Made after the first swap, this Text still uses Arial, so only the second load
                // can change it; that load must make a new font object, not reuse the first.
                var later = Label("later", arial, true);
                loader.StartLoad();
                WaitForLoad();
                Assert.Equal("webglfont", later.font.name);
                Assert.NotSame(shown.font, later.font);
            }
            finally
            {
                File.Delete(bundle);
            }
        }
    }
}
