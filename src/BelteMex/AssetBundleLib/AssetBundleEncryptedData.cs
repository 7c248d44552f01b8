using UnityEngine;

namespace BelteMex.AssetBundleLib
{
    /// <summary>
    /// Rides along with content loaded from an encrypted asset bundle: its presence tells that the scene
    /// came from a bundle, and SceneName is the scene to load again.
    /// </summary>
    public class AssetBundleEncryptedData : MonoBehaviour
    {
        public string SceneName;
    }
}
