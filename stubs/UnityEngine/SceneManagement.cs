// Stand-in for UnityEngine.SceneManagement: scenes are built in code. Stand-in-only helper
// SceneManager.Register(buildIndex, name, build) records a builder; loading a scene (single mode)
// destroys the objects of the loaded scenes, makes the new scene active
// and runs its builder. While the builder runs, Awake/OnEnable wait, as in Unity, where a scene's
// objects wake after the whole scene has loaded with its fields; they then run in hierarchy order.
// LoadScene loads at the start of the next frame; LoadSceneAsync's progress rises over three frames
// and stops at 0.9 while allowSceneActivation is false, then the scene activates and isDone is true.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single is defined in this stub, unlike Unity's LoadSceneMode, which also has Additive
    /// (1) for loading a scene beside those already open.
    /// </summary>
    public enum LoadSceneMode
    {
        Single = 0
    }

    public struct Scene
    {
        internal int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        internal SceneManager.SceneData Data { get { return SceneManager.Find(m_Handle); } }
        public int buildIndex { get { return Data != null ? Data.buildIndex : -1; } }
        public string name { get { return Data != null ? Data.name : null; } }

        public GameObject[] GetRootGameObjects()
        {
            int handle = m_Handle;
            return GameObject.s_SceneObjects.FindAll(go => go.InScene && go.m_SceneHandle == handle && go.transform.parent == null).ToArray();
        }
    }

    public static class SceneManager
    {
        internal class SceneData
        {
            public int handle;
            public int buildIndex;
            public string name;
            public bool loaded;
        }

        class Load
        {
            public int buildIndex;
            public LoadSceneMode mode;
            public AsyncOperation operation;
        }

        static readonly Dictionary<int, KeyValuePair<string, Action>> s_Builders = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly List<SceneData> s_Scenes = new List<SceneData>();
        static readonly List<Load> s_PendingLoads = new List<Load>();
        static readonly List<Load> s_AsyncLoads = new List<Load>();
        static SceneData s_Active;
        static SceneData s_Creation;
        static int s_NextHandle;
        internal static bool s_Building;

        static SceneManager() { ResetState(); }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Stand-in only: the scene with this build index and name is made by build().</summary>
        public static void Register(int buildIndex, string name, Action build)
        {
            s_Builders[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        internal static int CreationHandle { get { return (s_Creation ?? s_Active).handle; } }

        internal static SceneData Find(int handle) { return s_Scenes.Find(s => s.handle == handle); }

        public static int sceneCount { get { return s_Scenes.FindAll(s => s.loaded).Count; } }

        public static Scene GetActiveScene() { return new Scene(s_Active.handle); }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!Check(sceneBuildIndex)) return;
            s_PendingLoads.Add(new Load { buildIndex = sceneBuildIndex, mode = mode });
        }

        /// <summary>Loads the registered scene of that name.</summary>
        public static void LoadScene(string sceneName)
        {
            // Only a name given to Register matches here, unlike Unity, which also accepts the
            // scene's path.
            foreach (var b in s_Builders)
                if (b.Value.Key == sceneName) { LoadScene(b.Key); return; }
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!Check(sceneBuildIndex)) return null;
            Load load = new Load { buildIndex = sceneBuildIndex, mode = mode, operation = new AsyncOperation() };
            s_AsyncLoads.Add(load);
            return load.operation;
        }

        [Obsolete("use UnloadSceneAsync")]
        public static bool UnloadScene(int sceneBuildIndex) { return Unload(s_Scenes.Find(s => s.loaded && s.buildIndex == sceneBuildIndex)); }

        static bool Check(int buildIndex)
        {
            if (s_Builders.ContainsKey(buildIndex)) return true;
            if (buildIndex >= 0)
                Debug.LogError("Cannot load scene: Invalid scene with build index: " + buildIndex + " (it has not been registered).");
            return false;
        }

        // Unity refuses to unload the last loaded scene.
        static bool Unload(SceneData scene)
        {
            if (scene == null || !scene.loaded)
            {
                Debug.LogError("Scene to unload is invalid");
                return false;
            }
            if (sceneCount <= 1)
            {
                Debug.LogWarning("Unloading the last loaded scene " + scene.name + "(build index: " + scene.buildIndex + "), is not supported. Please use SceneManager.LoadScene() to switch to another scene.");
                return false;
            }
            DestroyObjects(scene);
            scene.loaded = false;
            if (s_Active == scene) s_Active = s_Scenes.Find(s => s.loaded);
            return true;
        }

        static void DestroyObjects(SceneData scene)
        {
            foreach (GameObject go in GameObject.s_SceneObjects.ToArray())
            {
                if (go.m_Destroyed || go.transform.m_Parent != null || !go.InScene) continue;
                if (scene == null || go.m_SceneHandle == scene.handle) go.DestroyNow();
            }
        }

        static void Activate(Load load)
        {
            KeyValuePair<string, Action> builder = s_Builders[load.buildIndex];
            if (load.mode == LoadSceneMode.Single)
            {
                DestroyObjects(null);
                foreach (SceneData s in s_Scenes) s.loaded = false;
            }
            SceneData scene = new SceneData { handle = ++s_NextHandle, buildIndex = load.buildIndex, name = builder.Key, loaded = true };
            s_Scenes.Add(scene);
            if (load.mode == LoadSceneMode.Single) s_Active = scene;

            s_Creation = scene;
            bool wasBuilding = s_Building;
            s_Building = true;
            try
            {
                if (builder.Value != null) builder.Value();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Building = wasBuilding;
                s_Creation = null;
            }
            foreach (GameObject go in GameObject.s_SceneObjects.ToArray())
                if (go.m_SceneHandle == scene.handle && go.transform.m_Parent == null) go.SyncTree();

            if (load.operation != null) load.operation.Complete();
            UnityAction<Scene, LoadSceneMode> loaded = sceneLoaded;
            if (loaded != null) loaded(new Scene(scene.handle), load.mode);
        }

        // Start of a frame: LoadScene requests.
        internal static void LoadPending()
        {
            while (s_PendingLoads.Count > 0)
            {
                Load load = s_PendingLoads[0];
                s_PendingLoads.RemoveAt(0);
                Activate(load);
            }
        }

        // Once a frame: the first async load rises 0.3 a frame to 0.9, then activates when allowed.
        internal static void UpdateAsync()
        {
            if (s_AsyncLoads.Count == 0) return;
            Load load = s_AsyncLoads[0];
            AsyncOperation op = load.operation;
            if (op.m_Progress < 0.9f)
            {
                op.m_Progress = Math.Min(0.9f, (float)Math.Round(op.m_Progress + 0.3f, 1));
                return;
            }
            if (!op.allowSceneActivation) return;
            s_AsyncLoads.RemoveAt(0);
            Activate(load);
        }

        internal static void ResetState()
        {
            s_Builders.Clear();
            s_Scenes.Clear();
            s_PendingLoads.Clear();
            s_AsyncLoads.Clear();
            s_Building = false;
            s_Creation = null;
            sceneLoaded = null;
            s_Active = new SceneData { handle = ++s_NextHandle, buildIndex = -1, name = "", loaded = true };
            s_Scenes.Add(s_Active);
        }
    }
}
