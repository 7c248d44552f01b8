using UnityEngine;

namespace BelteMex.AssetBundleLib
{
    /// <summary>
    /// Rides along with content loaded from an encrypted asset bundle: its presence tells that the scene
    /// came from a bundle, SceneName is the scene to load again, and SystemLanguage the language code
    /// (TW, JP, EN or CN) the menu program runs in.
    /// </summary>
    public class AssetBundleEncryptedData : MonoBehaviour
    {
        public string SceneName;
        public string SystemLanguage;
    }
}
