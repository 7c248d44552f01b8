using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
namespace TarotAR.Tests
{
    public class Scratch5
    {
        [Fact]
        public void Probe()
        {
            PlayerLoop.Reset(); PlayerLoop.FixedDeltaTime = 1 / 60f; PlayerLoop.RealTimePacing = false;
            string root = Path.Combine(Path.GetTempPath(), "scr5" + Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = Path.Combine(root, "P"); Application.dataPath = Path.Combine(root, "D");
            Program.RegisterScenes("http://127.0.0.1:1/x");
            SceneManager.LoadScene(1);
            PlayerLoop.RunFor(0.2f);
            foreach (var p in new[] { "ARCanvas/GuideButton", "ARCanvas/TenStarsButton", "ARCanvas/CardPanel/Tab" })
            {
                var go = GameObject.Find(p);
                var hit = UIPointer.Raycast(UIPointer.ScreenPoint(go));
                string path = hit == null ? "null" : hit.name; for (var t = hit?.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
                Console.WriteLine("PROBE " + p + " -> " + path);
            }
        }
    }
}
