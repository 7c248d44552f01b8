using UnityEngine;
using UnityEngine.SceneManagement;

namespace BelteMex.AssetBundleLib
{
    /// <summary>
    /// Rides along from the menu program into content loaded from an asset bundle, and takes the
    /// way back: GetAssetBundleTarget resolves the menu scene to return to (none when MenuScene is
    /// empty), StartLoadAssetBundle loads it.
    /// </summary>
    public class AssetBundleLoader : MonoBehaviour
    {
        public string MenuScene;

        public string AssetBundleTarget { get; private set; }

        public void GetAssetBundleTarget()
        {
            AssetBundleTarget = string.IsNullOrEmpty(MenuScene) ? null : MenuScene;
        }

        public void StartLoadAssetBundle()
        {
            SceneManager.LoadScene(AssetBundleTarget);
        }
    }
}
