/*
 * Shows a full-screen notice built from localized sprites for the message and the OK button,
 * optionally with a website caption. It then either waits for the user to press OK or counts down
 * and acts on its own. A caller sets Language, ShowWebSite, WebSite and, for the asset-bundle
 * case, Loader before calling SetMessageType. SetMessageType stores the chosen ActionType in
 * mAction. DoAction later reads that field, whether it is called from outside or by the countdown
 * coroutine, and either quits the application or hands control to an asset-bundle loader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BelteMex.AssetBundleLib;
namespace DalroRo.Standard {
public class SecurityMessageDialog : MonoBehaviour
{
    /// <summary>
    /// The numeric values index MessageData.Info, so Verify selects element 0 and LogIn selects
    /// element 1.
    /// </summary>
    public enum MessageType { Verify,LogIn }
    [System.Serializable]
    public class MessageData
    {
        public string Language;
        public Sprite[] Info;
        public Sprite OKButton;
    }
    public enum LanguageType { ChineseTraditional, Japanese, English, ChineseSimplified }
    /// <summary>
    /// The default table has one entry per LanguageType, each with two Info slots to match the two
    /// MessageType values. Entries are matched by comparing Language with the enum name as text, so
    /// renaming an enum member stops its entry from matching.
    /// </summary>
    public MessageData[] Data = new MessageData[] {new MessageData() { Language = LanguageType.ChineseTraditional.ToString(), Info = new Sprite[2] },
                                                   new MessageData() { Language = LanguageType.Japanese.ToString(), Info = new Sprite[2] },
                                                   new MessageData() { Language= LanguageType.English.ToString(), Info = new Sprite[2] },
                                                   new MessageData() { Language= LanguageType.ChineseSimplified.ToString(), Info = new Sprite[2] }, };
    [Space]
    public Text WaitSecondsText;
    public Text WebSiteText;
    public RectTransform WebSiteFrame;
    public Image InfoText;
    public Image ButtonText;
    public Button OKButton;
    public enum ActionType { None, CloseProgram,AssetBundleBackToMainMenu,BackToMainMenu}
    [HideInInspector]
    public ArtitectureType.Artitecture Artitecture;
    [HideInInspector]
    public Font Font;
    [HideInInspector]
    public AssetBundleLoader Loader;
    [HideInInspector]
    public string WebSite = "";
    [HideInInspector]
    public bool ShowWebSite = false;
    [HideInInspector]
    public LanguageType Language;
    /// <summary>
    /// Set by SetMessageType and carried out by DoAction; it stays None until SetMessageType has
    /// run once.
    /// </summary>
    private ActionType mAction = ActionType.None;
    public void SetMessageType(MessageType type,ActionType action, bool withButton, float seconds)
    {
        // Finds the entry whose Language text equals the current Language and falls back to the
        // English entry. If neither exists, index stays -1 and both images keep the sprites they
        // already had.
        int index = -1;
        for (int i = 0; i < Data.Length; i++)
        {
            if (Data[i].Language == Language.ToString())
            {
                index = i;
                break;
            }

        }
        if(index < 0)
        {
            for (int i = 0; i < Data.Length; i++)
            {
                if (Data[i].Language == LanguageType.English.ToString())
                {
                    index = i;
                    break;
                }

            }
        }
        if(index >= 0)
        {
            InfoText.sprite = Data[index].Info[(int)type];
        }
        // This runs even when no entry matched, resizing the image to the sprite it already holds.
        InfoText.SetNativeSize();
        if (index >= 0)
        {
            ButtonText.sprite = Data[index].OKButton;
        }
        ButtonText.SetNativeSize();
        if (ShowWebSite)
        {
            WebSiteFrame.gameObject.SetActive(true);
            WebSiteText.text = WebSite;
            // The width is set to the text's preferred width so the whole address fits; the height
            // is kept.
            WebSiteText.rectTransform.sizeDelta = new Vector2(WebSiteText.preferredWidth, WebSiteText.rectTransform.sizeDelta.y);
        }
        else
            WebSiteFrame.gameObject.SetActive(false);
        switch (type)
        {
            case MessageType.LogIn: break;
            case MessageType.Verify: break;
        }
        mAction = action;
        // With a button, the countdown label is hidden and nothing happens until DoAction is
        // called. Without one, the label shows the remaining seconds and a coroutine runs the
        // action.
        if (withButton)
        {
            OKButton.gameObject.SetActive(true);
            WaitSecondsText.enabled = false;
        }
        else
        {
            OKButton.gameObject.SetActive(false);
            WaitSecondsText.enabled = true;
            // Only one countdown runs at a time. A second call while one is running still replaces
            // mAction, but the seconds already counting are kept.
            if (action_co_handle == null)
            {
                action_co_handle = action_co(seconds);
                StartCoroutine(action_co_handle);
            }
        }

    }
    IEnumerator action_co_handle;
    /// <summary>
    /// Counts down in one-second steps. For example, seconds = 3 shows "3", "2" and "1", then waits
    /// a further half second and runs DoAction. A value of zero or less skips the loop and acts
    /// after half a second.
    /// </summary>
    IEnumerator action_co(float seconds)
    {
        while(seconds > 0)
        {
            WaitSecondsText.text = seconds.ToString("0");
            yield return new WaitForSeconds(1);
            seconds--;
        }
        yield return new WaitForSeconds(0.5f);
        DoAction();
        // Clearing the handle lets a later SetMessageType start a new countdown.
        action_co_handle = null;
    }
    public void DoAction()
    {
        // AssetBundleBackToMainMenu asks the loader to resolve its target and starts loading it.
        // It quits instead when there is no loader or no target. BackToMainMenu and None take no
        // action in this method.
        switch (mAction)
        {
            case ActionType.CloseProgram:
                Application.Quit();
                break;
            case ActionType.AssetBundleBackToMainMenu:
                {
                    if(Loader != null)
                    {
                        Loader.GetAssetBundleTarget();
                        if(Loader.AssetBundleTarget != null)
                        {
                            Loader.StartLoadAssetBundle();
                        }
                        else
                            Application.Quit();
                    }
                    else
                        Application.Quit();
                }
                break;
            case ActionType.BackToMainMenu:
                break;
            default:
                break;
        }
    }

    public void OpenWebSite()
    {
        Application.OpenURL(WebSite);
    }
    void Start()
    {

    }
    void OnGUI()
    {
        // Called on every GUI event while the dialog exists.
        BelteMex.AppUtility.ShowVersion();
    }
}
}
