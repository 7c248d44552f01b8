// Stand-in for UnityEngine.WWW: an http(s) URL is fetched with HttpClient from the moment the WWW is
// made (isDone, progress from bytes received over the content length); a file:// URL is read from
// disk at once. error is null on success, the status ("404 Not Found") or the failure otherwise.
// Yielding a WWW waits until it is done.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly string requestUrl;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        long received;
        long total = -1;
        byte[] data;
        string failure;
        AssetBundle bundle;
        bool bundleRead;

        public WWW(string url)
        {
            requestUrl = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Task.Run(() => Fetch(url));
            }
            else if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = url.Substring("file://".Length);
                if (File.Exists(path))
                {
                    data = File.ReadAllBytes(path);
                }
                else
                {
                    failure = "Couldn't open file " + path;
                }
                done = true;
            }
            else
            {
                failure = "<url> malformed";
                done = true;
            }
        }

        async Task Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                {
                    Interlocked.Exchange(ref total, response.Content.Headers.ContentLength ?? -1);
                    var body = new MemoryStream();
                    using (Stream s = await response.Content.ReadAsStreamAsync(cancel.Token))
                    {
                        byte[] buffer = new byte[16384];
                        int n;
                        while ((n = await s.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
                        {
                            body.Write(buffer, 0, n);
                            Interlocked.Add(ref received, n);
                        }
                    }
                    data = body.ToArray();
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            done = true;
        }

        public string url { get { return requestUrl; } }

        public bool isDone { get { return done; } }

        public override bool keepWaiting { get { return !done; } }

        public float progress
        {
            get
            {
                if (done) return 1f;
                long t = Interlocked.Read(ref total);
                return t > 0 ? (float)Interlocked.Read(ref received) / t : 0f;
            }
        }

        public string error { get { return done ? failure : null; } }

        public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }

        public int size { get { return bytes.Length; } }

        public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }

        /// <summary>A new texture sized from the downloaded image (2x2 when it is not one).</summary>
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        /// <summary>A clip named after the URL's file name without its extension.</summary>
        public AudioClip audioClip
        {
            get { return done ? AudioClip.FromBytes(Path.GetFileNameWithoutExtension(FileName()), bytes) : null; }
        }

        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            return audioClip;
        }

        /// <summary>The bundle in the downloaded data, read once; null when the data is not a bundle.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (done && !bundleRead)
                {
                    bundleRead = true;
                    bundle = AssetBundle.FromBytes(FileName(), bytes);
                }
                return bundle;
            }
        }

        string FileName()
        {
            string path = requestUrl;
            int q = path.IndexOfAny(new[] { '?', '#' });
            if (q >= 0) path = path.Substring(0, q);
            return Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1));
        }

        public void Dispose()
        {
            cancel.Cancel();
        }
    }
}
