// The start: plays Unity's part for the app. It sets what the device would tell (platform, folders, network,
// camera, language), registers the two scenes, loads scene 0 and runs the player loop in real time, reading
// what a person does from typed lines: tap <object path>, show <card>, hide <card>, wait <seconds>, screen, quit.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;

public static class Program
{
    const string Usage = "usage: example [server url] [--platform Android] [--data folder] [--network wifi|carrier|none] [--no-camera] [--language English|ChineseTraditional|...] | example --library";

    public static int Main(string[] args)
    {
        // Used unless a bare argument (one not starting with "-") replaces it. If several are
        // given, the last one wins.
        string url = "http://127.0.0.1:8431/download/Tarot_AR";
        string data = Path.Combine(Directory.GetCurrentDirectory(), "example-data");
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                // Options that take a value read the next argument. At the end of the list this
                // throws IndexOutOfRangeException, and an unknown enum name makes Enum.Parse
                // throw.
                case "--platform": Application.platform = Enum.Parse<RuntimePlatform>(args[++i]); break;
                case "--data": data = Path.GetFullPath(args[++i]); break;
                case "--network": Application.internetReachability = Network(args[++i]); break;
                case "--no-camera": WebCamTexture.CameraAvailable = false; break;
                case "--language": SetLanguage(Enum.Parse<SystemLanguage>(args[++i])); break;
                // Returns at once: arguments after --library are never read, though options before
                // it have already been applied.
                case "--library": return Library.Run();
                default:
                    if (args[i].StartsWith("-")) { Console.Error.WriteLine(Usage); return 2; }
                    url = args[i];
                    break;
            }
        }
        // Both folders use forward slashes even where Path.Combine joins with backslashes.
        Application.dataPath = Path.Combine(data, "Data").Replace('\\', '/');
        Application.persistentDataPath = Path.Combine(data, "PersistentData").Replace('\\', '/');

        RegisterScenes(url);
        SceneManager.LoadScene(0);

        var lines = new BlockingCollection<string>();
        // The console is read on a background thread, so the frame loop never blocks on input. At
        // end of input CompleteAdding lets the loop stop once every line has been taken.
        new Thread(() => { string line; while ((line = Console.ReadLine()) != null) lines.Add(line); lines.CompleteAdding(); }) { IsBackground = true }.Start();
        float waitEnd = 0f;
        while (!Application.QuitRequested)
        {
            PlayerLoop.Step();
            // During a wait, frames keep running but no line is taken. Outside a wait, at most one
            // line is handled per frame.
            if (Time.unscaledTime < waitEnd) continue;
            if (!lines.TryTake(out string line)) { if (lines.IsCompleted) break; continue; }
            // Splits only at the first space, so "tap Canvas/Main/Quit" gives the command "tap"
            // and the rest as one path, spaces and all.
            string[] words = line.Trim().Split(' ', 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "": break;
                case "tap":
                    // GameObject.Find only finds active objects, so a hidden dialog button reports
                    // as missing.
                    GameObject target = GameObject.Find(rest);
                    if (target == null) Console.WriteLine("no active object " + rest);
                    else UIPointer.Tap(target);
                    break;
                case "show": Track(rest, TrackableBehaviour.Status.TRACKED); break;
                case "hide": Track(rest, TrackableBehaviour.Status.NOT_FOUND); break;
                // Parsed with the invariant culture, so "wait 1.5" means one and a half seconds
                // whatever the language set. Text that is not a number throws FormatException.
                case "wait": waitEnd = Time.unscaledTime + float.Parse(rest, CultureInfo.InvariantCulture); break;
                case "screen": Console.WriteLine(UIScreen.Dump()); break;
                case "quit": Application.Quit(); break;
                default: Console.WriteLine("commands: tap <object path>, show <card>, hide <card>, wait <seconds>, screen, quit"); break;
            }
        }
        return 0;
    }

    /// <summary>Scene 0 (the loading scene) and scene 1 (the AR scene), as the build settings list them.</summary>
    public static void RegisterScenes(string url)
    {
        SceneManager.Register(0, "LoadingScene", () => LoadingScene.Build(url));
        SceneManager.Register(1, "ARScene", () => ARScene.Build(url));
    }

    static NetworkReachability Network(string kind)
    {
        // Any word other than "wifi" or "carrier" means no network.
        return kind == "wifi" ? NetworkReachability.ReachableViaLocalAreaNetwork
            : kind == "carrier" ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.NotReachable;
    }

    // The device language: Application.systemLanguage, and the locale that Android's Java answers from.
    static void SetLanguage(SystemLanguage language)
    {
        Application.systemLanguage = language;
        // The two Chinese languages are mapped by hand. Any other language is matched by its enum
        // name against neutral cultures' English names, so Japanese gives "ja". With no match the
        // name is "", the invariant culture.
        string name = language == SystemLanguage.ChineseTraditional ? "zh-TW" : language == SystemLanguage.ChineseSimplified ? "zh-CN"
            : CultureInfo.GetCultures(CultureTypes.NeutralCultures).FirstOrDefault(c => c.EnglishName == language.ToString())?.Name ?? "";
        CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo(name);
    }

    // The camera sees a card (TRACKED) or loses it (NOT_FOUND).
    static void Track(string card, TrackableBehaviour.Status status)
    {
        // Takes the first behaviour in the scene whose TrackableName matches; others with the same
        // name are left alone.
        TrackableBehaviour target = UnityEngine.Object.FindObjectsOfType<TrackableBehaviour>().FirstOrDefault(t => t.TrackableName == card);
        if (target == null) Console.WriteLine("no card " + card);
        else target.SetStatus(status);
    }
}
