// Scene 1 for the AR-scene tests: the served files copied where DownloadCenter puts them (Model/N/N_Android/n,
// Audio/*.mp3, Language/*.json under the Android cache, persistentDataPath/Download), then the scene loaded as
// the example registers it.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TarotAR.Tests
{
    static class SceneOne
    {
        public static string Cache => Path.Combine(Application.persistentDataPath, "Download");

        public static string RepoRoot()
        {
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "server"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>Loads scene 1 in the given language with a filled cache; beforeLoad may change the cache first.</summary>
        public static void Load(int language, Action beforeLoad = null)
        {
            string served = Path.Combine(RepoRoot(), "stubs", "server", "download", "Tarot_AR");
            foreach (string card in ARScene.Cards)
                Copy(Path.Combine(served, "AssetBunldes", card, card + "_Android", card.ToLower()), Path.Combine(Cache, "Model", card, card + "_Android"));
            foreach (string file in Directory.GetFiles(Path.Combine(served, "Audio"), "*.mp3"))
                Copy(file, Path.Combine(Cache, "Audio"));
            foreach (string file in Directory.GetFiles(Path.Combine(served, "Language"), "*.json"))
                Copy(file, Path.Combine(Cache, "Language"));
            beforeLoad?.Invoke();
            GlobalSetting.LanguageID = language;
            Program.RegisterScenes("http://127.0.0.1:1/download/Tarot_AR");
            SceneManager.LoadScene(1);
            PlayerLoop.RunFor(1.5f); // the scene's cover fades out
        }

        static void Copy(string file, string folder)
        {
            Directory.CreateDirectory(folder);
            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
        }
    }
}
