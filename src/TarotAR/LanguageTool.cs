/*
 * Controls language selection. It marks the chosen language's image, stores the choice in
 * GlobalSetting.LanguageID, and pushes it to LoadLanguage_Center and PrivacySubUI. Start applies
 * the stored language at once, so the list also fades out on launch. All three fade methods tween
 * Language_Group.alpha over 0.5 seconds, starting from the current alpha so an interrupted fade
 * continues smoothly.
 */
using BelteMex.Tween;
using UnityEngine;
using UnityEngine.UI;

namespace TarotAR
{
    public class LanguageTool : MonoBehaviour
    {
        public int LanIndex;
        public Font[] FontList;
        public LoadLanguage_Center loadlanguage;
        public PrivacySubUI PrivacyUILanguage;
        public CanvasGroup Language_Group;
        public Image CoverBg;
        public Image[] LanguageList;
        TweenParameter tween;

        private void Start()
        {
            LanIndex = GlobalSetting.LanguageID;
            ChangeLanguage(GlobalSetting.LanguageID);
        }

        /// <summary>
        /// ID indexes LanguageList directly, so it must lie within that array; only the chosen
        /// image stays enabled as the selection marker.
        /// </summary>
        public void ChangeLanguage(int ID)
        {
            for (int i = 0; i < LanguageList.Length; i++)
            {
                LanguageList[i].enabled = false;
            }
            LanguageList[ID].enabled = true;
            LanIndex = ID;
            GlobalSetting.LanguageID = ID;
            EnterAction();
        }
        public void ExitList()
        {
            Debug.Log("Exit");
            // Input is blocked at the start of a fade-out; EnterList re-enables it only when its
            // fade-in completes, so the list cannot be clicked while it is appearing.
            Language_Group.blocksRaycasts = false;
            float temp_alpha = Language_Group.alpha;
            tween = TweenParameter.NewTween(this, string.Empty, 0.5f, (o, t, s) =>
            {
                Language_Group.alpha = Mathf.Lerp(temp_alpha, 0, t);
            }, TweenFunctionType.linear, 0, LoopType.None, 0, 0, 1, null, null, (o) =>
            {
            }, 1f, false, false, 0.2f)
                .RunTween();
        }

        public void EnterList()
        {
            Debug.Log("Enter");
            float temp_alpha = Language_Group.alpha;
            tween = TweenParameter.NewTween(this, string.Empty, 0.5f, (o, t, s) =>
            {
                Language_Group.alpha = Mathf.Lerp(temp_alpha, 1, t);
            }, TweenFunctionType.linear, 0, LoopType.None, 0, 0, 1, null, null, (o) =>
            {
                Language_Group.blocksRaycasts = true;
            }, 1f, false, false, 0.2f)
                .RunTween();
        }

        public void EnterAction()
        {
            Debug.Log("Select");

            Language_Group.blocksRaycasts = false;
            // The LanIndex set by ChangeLanguage is the index passed on to both the menu texts and
            // the privacy panel.
            loadlanguage.SetLoadLanguage(LanIndex);
            PrivacyUILanguage.SetPrivacyUI(LanIndex);
            float temp_alpha = Language_Group.alpha;
            tween = TweenParameter.NewTween(this, string.Empty, 0.5f, (o, t, s) =>
            {
                Language_Group.alpha = Mathf.Lerp(temp_alpha, 0, t);
            }, TweenFunctionType.linear, 0, LoopType.None, 0, 0, 1, null, null, (o) =>
            {

            }, 1f, false, false, 0.2f)
                .RunTween();
        }
    }
}
