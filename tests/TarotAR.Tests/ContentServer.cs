// Test fixture: a content server on a temp folder (python3 -m http.server on a free port of 127.0.0.1),
// started once for a test class and killed when the class is done.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TarotAR.Tests
{
    public sealed class ContentServer : IDisposable
    {
        /// <summary>
        /// process is the Python server; Dispose kills it, together with its child processes.
        /// </summary>
        readonly Process process;

        public string Folder { get; }
        public int Port { get; }
        public string Url => "http://127.0.0.1:" + Port + "/";

        public ContentServer()
        {
            // A Guid in the folder name gives each instance its own folder, so files from one
            // fixture never show up in another.
            Folder = Path.Combine(Path.GetTempPath(), "tarot-content-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            // FreePort asks the OS for an unused port by binding to port 0, then releases it for
            // Python to bind.
            Port = FreePort();
            var info = new ProcessStartInfo("python3")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // ArgumentList passes each argument separately, so a Folder path with spaces needs no
            // quoting.
            foreach (string a in new[] { "-m", "http.server", Port.ToString(), "--bind", "127.0.0.1", "--directory", Folder })
                info.ArgumentList.Add(a);
            process = Process.Start(info);
            // Both pipes are redirected and read asynchronously with empty handlers. This keeps
            // draining the server's request log, so the child does not block on a full pipe.
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // A TCP connect is tried every 50 ms until it succeeds. It throws if Python has exited
            // or 15 s have passed.
            var until = DateTime.UtcNow.AddSeconds(15);
            while (!Answers())
            {
                if (process.HasExited || DateTime.UtcNow > until)
                    throw new InvalidOperationException("content server did not start on port " + Port);
                Thread.Sleep(50);
            }
        }

        /// <summary>Writes a file under the served folder and returns its URL.</summary>
        public string Put(string relativePath, byte[] content)
        {
            // relativePath may include subfolders; CreateDirectory makes them, and WriteAllBytes
            // overwrites a file that is already there.
            string path = Path.Combine(Folder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, content);
            return Url + relativePath;
        }

        public string Put(string relativePath, string content) => Put(relativePath, Encoding.UTF8.GetBytes(content));

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Answers only checks that something accepts a TCP connection on the port; it does not
        /// send an HTTP request.
        /// </summary>
        bool Answers()
        {
            try
            {
                using (var c = new TcpClient())
                {
                    c.Connect(IPAddress.Loopback, Port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            // Kill(true) ends the whole process tree. An InvalidOperationException, such as when
            // the process is already gone, is ignored, and so is an IOException while deleting the
            // folder.
            try { if (!process.HasExited) process.Kill(true); process.WaitForExit(5000); } catch (InvalidOperationException) { }
            process.Dispose();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
