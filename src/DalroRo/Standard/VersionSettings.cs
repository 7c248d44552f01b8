/*
 * Lays out the fullscreen and close buttons for each platform and provides helpers that read the
 * ArtitectureConfig resource. GetArtitectureConfig and GetSystemDefaultLanguage instantiate that
 * prefab to read its ArtitectureType. The language comes from the asset-bundle data's language
 * code when running as an asset bundle with such data present, and from the config otherwise.
 * DeleteAllObjects destroys the scene's root objects except the event system, the config copy and,
 * for asset bundles, the loader and encrypted data. It then spawns the SecurityMessage prefab and
 * configures it from the config, so the program ends by quitting or by returning to the loader.
 * CheckVersion_Close_Fullscreen sizes, anchors and skins the two buttons per platform.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BelteMex.PropertyDrawerLib;
using BelteMex.AssetBundleLib;
using BelteMex.ProgramTool;
using UnityEngine;
using System;
namespace DalroRo.Standard {
public class VersionSettings : MonoBehaviour {
    public int WaitSeconds = 10;
    [Header("Close and Fullscreen Buttons")]
    public Button FullScreenButton;
    public Button CloseButton;
    public Sprite FullScreenSpriteFull;
    public Sprite FullScreenSpriteHalf;
    public Sprite CloseSpriteFull;
    public Sprite CloseSpriteHalf;
    public Sprite ReturnSpriteFull;
    public Sprite ReturnSpriteHalf;
    [Header("Security")]
    public bool SecurityTest_DeleteAllObjects = false;
    public bool SecurityTest_DoCheck = false;
    private string CheckHeader;
    public bool SecurityTest_DoCheckDiskAES = false;
    public string SecurityTest_DiskAES_FilePath;

    public int SecurityTest_DiskAES_GenFile_TimeHours;
    [InspectorButton("editor_DiskAES_GenFile")]
    public int SecurityTest_DiskAES_Button_GenFile;

    public Text SecurityTest_DiskAES_Debug_StartTime;
    public Text SecurityTest_DiskAES_Debug_FinishTime;

    public Text SecurityTest_DiskAES_Debug_Count;
    private void OnDestroy() {
    }
    void Awake() {
    }
    void Start() {
    }


    /// <summary>
    /// Each call puts a new copy of the ArtitectureConfig prefab into the scene and returns its
    /// component, leaving that copy in place for the caller to manage.
    /// </summary>
    public static ArtitectureType GetArtitectureConfig() {
        GameObject simpleConfigInstance = (GameObject)GameObject.Instantiate(Resources.Load("ArtitectureConfig"));
        if (simpleConfigInstance != null) {
            return simpleConfigInstance.GetComponent<ArtitectureType>();
        }
        else {
            return null;
        }
    }

    /// <summary>
    /// When the config's Type is AssetBundle and an AssetBundleEncryptedData exists, its
    /// SystemLanguage code is matched case-insensitively; for example, "jp" gives Japanese. An
    /// unmatched code ends at the final English return. In every other case the config's Language
    /// is returned. The instantiated config copy is not destroyed here.
    /// </summary>
    public static SecurityMessageDialog.LanguageType GetSystemDefaultLanguage() {
        GameObject simpleConfigInstance = (GameObject)GameObject.Instantiate(Resources.Load("ArtitectureConfig"));
        if (simpleConfigInstance != null) {
            ArtitectureType archConfig = simpleConfigInstance.GetComponent<ArtitectureType>();
            if (archConfig.Type == ArtitectureType.Artitecture.AssetBundle) {
                AssetBundleEncryptedData ed = FindObjectOfType<AssetBundleEncryptedData>();
                if (ed != null) {
                    switch (ed.SystemLanguage.ToUpper()) {
                        case "TW": {
                                return SecurityMessageDialog.LanguageType.ChineseTraditional;
                            }
                        case "JP": {
                                return SecurityMessageDialog.LanguageType.Japanese;
                            }
                        case "EN": {
                                return SecurityMessageDialog.LanguageType.English;
                            }
                        case "CN": {
                                return SecurityMessageDialog.LanguageType.ChineseSimplified;
                            }
                    }
                } else {
                    return archConfig.Language;
                }
            } else {
                return archConfig.Language;
            }
        } else {
            return SecurityMessageDialog.LanguageType.English;
        }
        return SecurityMessageDialog.LanguageType.English;
    }
    public void DeleteAllObjects() {
        List<GameObject> keepRootObject = new List<GameObject>();
        GameObject simpleConfigInstance = (GameObject)GameObject.Instantiate(Resources.Load("ArtitectureConfig"));
        EventSystem es = FindObjectOfType<EventSystem>();
        // Detaching the event system makes it a root object, so the root-level filter below can
        // keep it; an EventSystem must exist in the scene.
        es.transform.parent = null;
        keepRootObject.Add(simpleConfigInstance);
        keepRootObject.Add(es.gameObject);
        // Defaults to Independent when the config or its component is missing; Independent leads
        // to the CloseProgram action below.
        ArtitectureType.Artitecture ea = ArtitectureType.Artitecture.Independent;
        ArtitectureType archConfig = null;
        if (simpleConfigInstance != null) {
            archConfig = simpleConfigInstance.GetComponent<ArtitectureType>();
            if (archConfig != null) {
                ea = archConfig.Type;
            }
        }

        AssetBundleLoader abl = null;
        string LanguageCodeName = null;
        if (ea == ArtitectureType.Artitecture.AssetBundle) {
            abl = FindObjectOfType<AssetBundleLoader>();
            if (abl != null) {
                keepRootObject.Add(abl.gameObject);
                // The loader is detached for the same reason, so it survives as a root object.
                abl.transform.parent = null;
            }
            AssetBundleEncryptedData ed = FindObjectOfType<AssetBundleEncryptedData>();
            if (ed != null) {
                LanguageCodeName = ed.SystemLanguage;
                // The encrypted data object is kept without being detached, so it survives only if
                // it is already a root.
                keepRootObject.Add(ed.gameObject);
            }
        }


        GameObject[] gos = gameObject.scene.GetRootGameObjects();
        List<GameObject> destroyList = new List<GameObject>();
        foreach (GameObject go in gos) {
            // Only root objects are examined. Kept objects, and objects with any HideAndDontSave
            // bit set, are spared. Destroying a root removes its whole hierarchy.
            if (!keepRootObject.Contains(go.gameObject) && (go.hideFlags & HideFlags.HideAndDontSave) == 0) {
                destroyList.Add(go);
            }
        }
        foreach (GameObject go in destroyList) {
            Destroy(go);
        }
        // Destroy is deferred to the end of the frame, so the removed objects still exist while
        // the dialog is created and set up.
        GameObject LogInMessageDialogInstance = (GameObject)GameObject.Instantiate(Resources.Load("SecurityMessage"));
        if (LogInMessageDialogInstance != null) {
            LogInMessageDialogInstance.SetActive(true);
            SecurityMessageDialog msgDialog = LogInMessageDialogInstance.GetComponent<SecurityMessageDialog>();
            if (msgDialog != null) {
                msgDialog.Artitecture = ea;
                // Independent maps to CloseProgram, Dependent to BackToMainMenu, and AssetBundle
                // to AssetBundleBackToMainMenu. In the AssetBundle case the loader found above is
                // passed on; if it is null, the dialog quits when it acts.
                SecurityMessageDialog.ActionType at = SecurityMessageDialog.ActionType.CloseProgram;
                switch (ea) {
                    case ArtitectureType.Artitecture.Independent:
                        at = SecurityMessageDialog.ActionType.CloseProgram;
                        break;
                    case ArtitectureType.Artitecture.Dependent:
                        at = SecurityMessageDialog.ActionType.BackToMainMenu;
                        break;
                    case ArtitectureType.Artitecture.AssetBundle:
                        at = SecurityMessageDialog.ActionType.AssetBundleBackToMainMenu;
                        msgDialog.Loader = abl;
                        break;
                }
                if (archConfig != null) {
                    // With no code from the encrypted data, the config's language is used. Unlike
                    // GetSystemDefaultLanguage, any unrecognised code maps to English through the
                    // default label.
                    if (LanguageCodeName == null) {
                        msgDialog.Language = archConfig.Language;
                    }
                    else {
                        switch (LanguageCodeName.ToUpper()) {
                            case "TW": {
                                    msgDialog.Language = SecurityMessageDialog.LanguageType.ChineseTraditional;
                                    break;
                                }
                            case "JP": {
                                    msgDialog.Language = SecurityMessageDialog.LanguageType.Japanese;
                                    break;
                                }
                            case "EN":
                            default: {
                                    msgDialog.Language = SecurityMessageDialog.LanguageType.English;
                                    break;
                                }
                            case "CN": {
                                    msgDialog.Language = SecurityMessageDialog.LanguageType.ChineseSimplified;
                                    break;
                                }
                        }
                    }
                    msgDialog.ShowWebSite = archConfig.ShowWebSite;
                    msgDialog.WebSite = archConfig.WebSite;
                    // The config supplies the message type, whether an OK button is shown and the
                    // countdown length.
                    msgDialog.SetMessageType(archConfig.MessageType, at, archConfig.WithButton, archConfig.Seconds);
                }
                else {
                    // Without a config, the dialog shows the Verify message in English with an OK
                    // button and no website caption.
                    msgDialog.Language = SecurityMessageDialog.LanguageType.English;
                    msgDialog.ShowWebSite = false;
                    msgDialog.SetMessageType(SecurityMessageDialog.MessageType.Verify, at, true, 0);
                }
            }
        }
        // The config copy is destroyed only after the dialog has read every value from it.
        if (simpleConfigInstance != null) {
            Destroy(simpleConfigInstance);
        }
    }
    public void CheckVersion_Close_Fullscreen() {
        // Whether any AssetBundleEncryptedData is in the scene decides between the return and
        // close sprites and, on web platforms, whether the close button is shown at all.
        bool AssetBundleExist = (FindObjectOfType<AssetBundleEncryptedData>() != null);
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
            // On Windows player or editor, both buttons are 128×60 with half-size sprites. Anchors
            // and pivot at (0.5, 1) pin the fullscreen button's top centre to the top of its
            // parent. Anchors and pivot at (0.5, 0) pin the close button's bottom centre to the
            // bottom of its parent.
            FullScreenButton.image.rectTransform.sizeDelta = new Vector2(128, 60);
            FullScreenButton.image.rectTransform.anchorMax = new Vector2(0.5f, 1);
            FullScreenButton.image.rectTransform.anchorMin = new Vector2(0.5f, 1);
            FullScreenButton.image.rectTransform.pivot = new Vector2(0.5f, 1);

            CloseButton.image.rectTransform.sizeDelta = new Vector2(128, 60);
            CloseButton.image.rectTransform.anchorMax = new Vector2(0.5f, 0);
            CloseButton.image.rectTransform.anchorMin = new Vector2(0.5f, 0);
            CloseButton.image.rectTransform.pivot = new Vector2(0.5f, 0);

            FullScreenButton.image.sprite = FullScreenSpriteHalf;
            if (AssetBundleExist) {
                CloseButton.image.sprite = ReturnSpriteHalf;
            }
            else {
                CloseButton.image.sprite = CloseSpriteHalf;
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.WebGLPlayer) {
            if (AssetBundleExist) {
                FullScreenButton.image.rectTransform.sizeDelta = new Vector2(128, 60);
                FullScreenButton.image.rectTransform.anchorMax = new Vector2(0.5f, 1);
                FullScreenButton.image.rectTransform.anchorMin = new Vector2(0.5f, 1);
                FullScreenButton.image.rectTransform.pivot = new Vector2(0.5f, 1);

                CloseButton.image.rectTransform.sizeDelta = new Vector2(128, 60);
                CloseButton.image.rectTransform.anchorMax = new Vector2(0.5f, 0);
                CloseButton.image.rectTransform.anchorMin = new Vector2(0.5f, 0);
                CloseButton.image.rectTransform.pivot = new Vector2(0.5f, 0);

                FullScreenButton.image.sprite = FullScreenSpriteHalf;
                CloseButton.image.sprite = ReturnSpriteHalf;
            }
            else {
                // On web without asset-bundle data, a zero size leaves the close button active but
                // invisible, and the fullscreen button is centred at 128×128.
                CloseButton.image.rectTransform.sizeDelta = new Vector2(0, 0);
                FullScreenButton.image.rectTransform.sizeDelta = new Vector2(128, 128);

                FullScreenButton.image.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
                FullScreenButton.image.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
                FullScreenButton.image.rectTransform.pivot = new Vector2(0.5f, 0.5f);

                FullScreenButton.image.sprite = FullScreenSpriteFull;
                CloseButton.image.sprite = null;
            }
        }
        else {
            // On all other platforms the fullscreen button is shrunk to zero size, and the close
            // button alone is centred at 128×128 with a full-size sprite.
            FullScreenButton.image.rectTransform.sizeDelta = new Vector2(0, 0);

            CloseButton.image.rectTransform.sizeDelta = new Vector2(128, 128);
            CloseButton.image.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            CloseButton.image.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            CloseButton.image.rectTransform.pivot = new Vector2(0.5f, 0.5f);

            if (AssetBundleExist) {
                CloseButton.image.sprite = ReturnSpriteFull;
            }
            else {
                CloseButton.image.sprite = CloseSpriteFull;
            }
            FullScreenButton.image.sprite = null;
        }
    }
}
}
