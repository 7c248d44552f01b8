/*
 * Fills the card's text panel for the current model. FindText reads STv2.nowTag and the 1-based
 * STv2.nowID to pick an entry from PL_TP or PL_TM, then writes its five strings into PL_Text.
 * FontID chooses the language, which selects the aid sprite set, the font and the title position.
 * The entry's aid_type selects both the aid sprite and the text and outline color. Tags other than
 * TP and TM change nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace TarotAR
{
    public class SetText : MonoBehaviour
    {
        public ServerTool_v2 STv2;

        public Text[] PL_Text = new Text[5];
        public Outline[] TextLine = new Outline[5];

        public Image aid;
        public int FontID;
        public Vector2[] TitleV2;

        [Serializable]
        public class Language_AidList
        {
            public string name;
            /// <summary>
            /// Indexed by PLData.aid_type, with one list per FontID value.
            /// </summary>
            public Sprite[] Languages = new Sprite[10];
        }

        public Language_AidList[] aidList = new Language_AidList[2];
        public Font[] TextFont;

        /// <summary>
        /// Also indexed by aid_type, so it needs a color for every aid_type the entries use.
        /// </summary>
        public Color[] Color_Str = new Color[5];
        [Serializable]
        public class PLData
        {
            public string ID;
            public int aid_type;
            [TextArea(0, 10)]
            public string[] PL_Str = new string[5];
        }
        public PLData[] PL_TN;

        public PLData[] PL_TP = new PLData[14];
        public PLData[] PL_TM = new PLData[14];

        void Start()
        {
        }

        void Update()
        {
        }

        public void FindText()
        {
            // nowID is 1-based, so card TM03 reads PL_TM[2].
            int ID = STv2.nowID - 1;

            switch (STv2.nowTag)
            {
                case "TP":

                    aid.sprite = aidList[FontID].Languages[PL_TP[ID].aid_type];

                    // 設置對應文字
                    for (int i = 0; i < PL_Text.Length; i++)
                    {
                        PL_Text[i].text = PL_TP[ID].PL_Str[i];

                        // Slot 0 keeps its own font; every other slot switches to the language's
                        // font.
                        if (i != 0)
                        {
                            PL_Text[i].font = TextFont[FontID];
                        }

                        // Slots 0 and 1 share one anchored position per language, taken from
                        // TitleV2.
                        if (i == 0 || i == 1)
                        {
                            PL_Text[i].GetComponent<RectTransform>().anchoredPosition = TitleV2[FontID];
                        }

                        if (i == 0 || i == 1 || i == 3)
                        {
                            PL_Text[i].color = Color_Str[PL_TP[ID].aid_type];
                        }

                        // With language 0, slots 2 and 3 are blanked after being filled, so those
                        // strings show only in other languages.
                        if (FontID == 0)
                        {
                            if (i == 2 || i == 3)
                            {
                                PL_Text[i].text = "";
                            }
                        }

                        // Outlines are optional per slot; a null entry is skipped.
                        if (TextLine[i] != null)
                        {
                            TextLine[i].effectColor = Color_Str[PL_TP[ID].aid_type];
                        }
                    }
                    break;

                case "TM":
                    aid.sprite = aidList[FontID].Languages[PL_TM[ID].aid_type];

                    // 設置對應文字
                    for (int i = 0; i < PL_Text.Length; i++)
                    {
                        PL_Text[i].text = PL_TM[ID].PL_Str[i];

                        if (i != 0)
                        {
                            PL_Text[i].font = TextFont[FontID];
                        }

                        if (i == 0 || i == 1)
                        {
                            PL_Text[i].GetComponent<RectTransform>().anchoredPosition = TitleV2[FontID];
                        }

                        if (i == 0 || i == 1 || i == 3)
                        {
                            PL_Text[i].color = Color_Str[PL_TM[ID].aid_type];
                        }

                        if (FontID == 0)
                        {
                            if (i == 2 || i == 3)
                            {
                                PL_Text[i].text = "";
                            }
                        }

                        if (TextLine[i] != null)
                        {
                            TextLine[i].effectColor = Color_Str[PL_TM[ID].aid_type];
                        }
                    }
                    break;
            }
        }
    }
}
