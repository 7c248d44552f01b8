/*
 * Loads the asset bundle at URL in a coroutine and hands out its assets by name. StartLoad runs one
 * load at a time; when it ends, IsDone is set and OnFinishLoad fires, whether the bundle loaded or
 * not (GetAsset then returns null).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace BelteMex.AssetBundleLib
{
    public class AssetBundleResourceLoader : MonoBehaviour
    {
        public string URL;
        public UnityEvent OnFinishLoad;

        Dictionary<string, Object> assets = new Dictionary<string, Object>();
        bool loading;

        public bool IsDone { get; private set; }

        public void StartLoad()
        {
            if (loading)
                return;
            IsDone = false;
            loading = true;
            StartCoroutine(LoadCo());
        }

        public Object GetAsset(string name)
        {
            Object asset;
            assets.TryGetValue(name, out asset);
            return asset;
        }

        IEnumerator LoadCo()
        {
            WWW www = new WWW(URL);
            yield return www;
            assets.Clear();
            if (string.IsNullOrEmpty(www.error) && www.assetBundle != null)
            {
                foreach (Object asset in www.assetBundle.LoadAllAssets())
                    assets[asset.name] = asset;
            }
            else
            {
                Debug.LogError("AssetBundleResourceLoader: cannot load " + URL + " " + www.error);
            }
            loading = false;
            IsDone = true;
            OnFinishLoad.Invoke();
        }
    }
}
