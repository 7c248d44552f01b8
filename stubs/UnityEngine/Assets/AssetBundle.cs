// Stand-in for UnityEngine.AssetBundle and UnityEngine.AssetBundleRequest. No art exists, so a bundle
// file is UTF-8 text naming its assets, one per non-empty line "<Type> <name>", Type one of GameObject,
// AudioClip, Texture2D, Sprite, TextAsset, Font, Material. Each asset is a blank placeholder of that
// kind and name; a GameObject asset is a prefab with a MeshRenderer and a BoxCollider. Data in any
// other form does not load (error log, null).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly List<Object> assets = new List<Object>();

        /// <summary>Reads a bundle from file data; null (with an error log) when the data is not a bundle.</summary>
        internal static AssetBundle FromBytes(string name, byte[] data)
        {
            var bundle = new AssetBundle { name = name };
            string text = data == null ? "" : Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
            foreach (string line in text.Split('\n'))
            {
                string l = line.Trim();
                if (l.Length == 0) continue;
                int sp = l.IndexOf(' ');
                Object asset = sp > 0 ? MakeAsset(l.Substring(0, sp), l.Substring(sp + 1).Trim()) : null;
                if (asset == null)
                {
                    bundle.assets.Clear();
                    break;
                }
                bundle.assets.Add(asset);
            }
            if (bundle.assets.Count == 0)
            {
                Debug.LogError("Failed to read data for the AssetBundle '" + name + "'.");
                return null;
            }
            return bundle;
        }

        static Object MakeAsset(string type, string name)
        {
            if (name.Length == 0) return null;
            switch (type)
            {
                case "GameObject":
                    GameObject prefab = GameObject.CreatePrefab(name);
                    prefab.AddComponent<MeshRenderer>();
                    prefab.AddComponent<BoxCollider>();
                    return prefab;
                case "AudioClip":
                    return new AudioClip(name, 1f);
                case "Texture2D":
                    return new Texture2D(2, 2) { name = name };
                case "Sprite":
                    Sprite sprite = Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), Vector2.zero);
                    sprite.name = name;
                    return sprite;
                case "TextAsset":
                    return new TextAsset("") { name = name };
                case "Font":
                    return new Font { name = name };
                case "Material":
                    return new Material { name = name };
            }
            return null;
        }

        public Object[] LoadAllAssets()
        {
            return assets.ToArray();
        }

        public AssetBundleRequest LoadAllAssetsAsync()
        {
            return new AssetBundleRequest(assets.ToArray());
        }

        /// <summary>Unloads the bundle; with true, every asset loaded from it is destroyed as well.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in assets) Destroy(asset);
            }
            assets.Clear();
            Destroy(this);
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        readonly Object[] loaded;

        internal AssetBundleRequest(Object[] loaded)
        {
            this.loaded = loaded;
            Complete();
        }

        public Object asset { get { return loaded.Length > 0 ? loaded[0] : null; } }
    }
}
