/*
 * Sets the text, font and font size of a list of UI Text elements for one language. It uses
 * GlobalSetting.LanguageID at Start or when SetUIText is called.
 */
using UnityEngine;

using UnityEngine.UI;
namespace TarotAR
{
    public class ARSceneUILanguage : MonoBehaviour
    {
        [System.Serializable]
        public class LanguagesStr
        {
            public string Name;
            [Multiline(2)]
            [SerializeField]
            public string UIStr;
            public int FontSize;
        }

        [System.Serializable]
        public class Languages
        {
            public Text UIText;
            /// <summary>
            /// Indexed by language ID, in step with FontList; holds two slots by default.
            /// </summary>
            public LanguagesStr[] LanguageStrList = new LanguagesStr[2];
        }
        public Font[] FontList;

        public Languages[] LanguageList;

        // Use this for initialization
        void Start()
        {
            ChangeUIText(GlobalSetting.LanguageID);
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void SetUIText() {
            ChangeUIText(GlobalSetting.LanguageID);
        }


        public void ChangeUIText(int index)
        {
            for (int i = 0; i < LanguageList.Length; i++)
            {
                // index must be valid for FontList and for every entry's LanguageStrList, and
                // every UIText must be assigned.
                LanguageList[i].UIText.text = LanguageList[i].LanguageStrList[index].UIStr;
                LanguageList[i].UIText.font = FontList[index];
                LanguageList[i].UIText.fontSize = LanguageList[i].LanguageStrList[index].FontSize;
            }
        }
    }
}
