// Stand-in for UnityEngine.Resources (Load, FindObjectsOfTypeAll) and the serialization callbacks. No asset files exist here, so
// the example or a test registers each asset under its Resources path (stand-in only: Register).
// The first Load deserializes the asset, as Unity does when it reads it: the
// ISerializationCallbackReceiver components of a prefab get OnAfterDeserialize. Instantiate calls
// OnBeforeSerialize on the original's components and OnAfterDeserialize on the copies' (Serializer.cs).
using System.Collections.Generic;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        static readonly HashSet<Object> s_Read = new HashSet<Object>();

        /// <summary>Stand-in only: the asset found at this path of a Resources folder.</summary>
        public static void Register(string path, Object asset)
        {
            s_Assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (!s_Assets.TryGetValue(path, out asset)) return null;
            GameObject go = asset as GameObject;
            if (go != null && s_Read.Add(go))
                foreach (ISerializationCallbackReceiver r in go.GetComponentsInChildren<ISerializationCallbackReceiver>(true))
                    r.OnAfterDeserialize();
            return asset as T;
        }

        /// <summary>Every live object of the type: scene objects, inactive ones and prefabs included.</summary>
        public static Object Load(string path) { return Load<Object>(path); }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (GameObject go in GameObject.s_SceneObjects)
            {
                if (go is T g) result.Add(g);
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && c is T t) result.Add(t);
            }
            return result.ToArray();
        }

        // The assets registered under the folder (or the asset) at the path, of the asked type.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            foreach (KeyValuePair<string, Object> asset in s_Assets)
                if ((asset.Key == path || asset.Key.StartsWith(path + "/")) && asset.Value is T t) found.Add(t);
            return found.ToArray();
        }

        internal static void ResetState()
        {
            s_Assets.Clear();
            s_Read.Clear();
        }
    }
}
