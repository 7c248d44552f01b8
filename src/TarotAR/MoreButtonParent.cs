/*
 * Holds one combination entry's data and, when selected, copies it into the shared detail panel of
 * its MoreButtonCenter. MoreScript fills in the type, number, aid index, strings and content size.
 * SetInfoData then marks this button as selected and pushes everything to the center's image and
 * text fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TarotAR {
    public class MoreButtonParent : MonoBehaviour {
        public bool Op = false;
        public int ID = 0;
        public GameObject CombinGroup;
        public GameObject LostGroup;

        public MoreButtonCenter Center;
        public Image BtnImage;
        public Text BtnTitle;
        public Sprite[] BtnSprList = new Sprite[2];

        //for image
        public int TypeID = 0, TypeID_num = 0;
        public int SetAidID = 0;

        public string LeftStr;
        public string RightStr;
        public string ContentStr;
        public int ContentSize;

        // Start is called before the first frame update
        void Start() {
        }

        // Update is called once per frame
        void Update() {
        }

        /// <summary>
        /// Every listed button first gets the unselected sprite, and then this one gets the
        /// selected sprite. TypeID_num is 1-based, so a Number of 3 picks TypeSpr[2]. SetAidID
        /// indexes both AidSprList and ColorStr, so those two arrays must line up.
        /// </summary>
        public void SetInfoData() {
            foreach (Image MBL in Center.MoreButtonList) {
                MBL.sprite = BtnSprList[0];
            }

            BtnImage.sprite = BtnSprList[1];

            Center.MainImage.sprite = Center.MainSprList[TypeID].TypeSpr[TypeID_num - 1];
            Center.Aid.sprite = Center.AidSprList[SetAidID];

            Center.LeftText.text = LeftStr;
            Center.LeftText.color = Center.ColorStr[SetAidID];

            Center.RightText.text = RightStr;
            Center.RightText.color = Center.ColorStr[SetAidID];

            Center.Content.text = ContentStr;
            Center.Content.fontSize = ContentSize;
            Center.Content.font = Center.FontList[GlobalSetting.LanguageID];
        }
    }
}
