/*
 * Lays out a string as a row of Image slots, one per character, with sprites taken from a
 * TypesettingTextImages table of 256 entries. Setting Text hides every slot, cuts the string to
 * the number of slots and places each character by advancing a running x by its width. It then
 * shifts the whole row by the total width times AlignmentFactor and stores that total in Width.
 * Awake builds the table and the outline list, so it must come before the first layout. Start
 * applies StartText when AutoStart is set.
 */
using UnityEngine;
using UnityEngine.UI;
using SysXml = System.Xml;
using BelteMex.PropertyDrawerLib;

namespace BelteMex.GUITool
{
    public class TypesettingText : MonoBehaviour
    {
        public enum CharStyle
        {
            Normal = 0,
            Superscript = 1,
            Subscript = 2,
        }

        [System.Serializable]
        public class CharImage
        {
            public Image Image;
            public CharStyle Style;
        }

        /// <summary>
        /// Each slot has a fixed style, so a slot's position decides whether its character is
        /// normal, superscript or subscript.
        /// </summary>
        public CharImage[] TextImages;
        public string StartText = string.Empty;
        public bool AutoStart = true;
        public Color Color = Color.white;
        /// <summary>
        /// 0 keeps the row's left edge at x = 0, 0.5 centres it and 1 right-aligns it.
        /// </summary>
        public float AlignmentFactor = 0.5f;
        private string text;
        public string Text
        {
            get { return text; }
            set 
            {
                // Picks up the table if mChars is still unset. The table exists only after
                // Images.InitData has run.
                if (mChars == null && Images != null)
                {
                    mChars = Images.CharTable;
                }
                for (int i = 0; i < TextImages.Length; i++)
                {
                    // Fully transparent slots stay hidden. Only slots that receive a sprite are
                    // given Color again.
                    TextImages[i].Image.color = new Color(0f, 0f, 0f, 0f);
                }

                text = value;
                // With 8 slots, a 12-character string keeps its first 8 characters, and Text then
                // returns the shortened string.
                if (text.Length > TextImages.Length)
                {
                    text = text.Substring(0, TextImages.Length);
                }

                float posx = 0;

                if (bCheckSpaceOutline)
                {
                    for (int i = 0; i < TextImages.Length && i < text.Length; i++)
                    {
                        posx = SetNumCheckOutline(posx, i, text[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < TextImages.Length && i < text.Length; i++)
                    {
                        posx = SetNum(posx, TextImages[i].Image, text[i], TextImages[i].Style);
                    }
                }

                for (int i = 0; i < TextImages.Length && i < text.Length; i++)
                {
                    // Example: widths of 20, 20 and 10 end at posx 50, and a factor of 0.5 moves
                    // every glyph left by 25, centring the row on 0.
                    TextImages[i].Image.rectTransform.anchoredPosition -= new Vector2(posx * AlignmentFactor, 0f);
                }

                // Total advance before the alignment shift, whatever the alignment factor is.
                Width = posx;
            }
        }

        public void UpdateText()
        {
            // Re-runs the layout with the current string, for example after Color or the slot
            // styles change.
            Text = Text;
        }

        private float SetNum(float posx, Image img, char c, CharStyle style)
        {
            // Codes of 256 and above are shown as '?' because the table has only 256 entries.
            if (c >= 256)
                c = '?';

            var chari = mChars[c];
            // A character with no table entry gets zero size and no sprite, and posx is returned
            // unchanged, so it takes no space.
            if (chari == null)
            {
                img.rectTransform.sizeDelta = new Vector2(0f, 0f);
                img.sprite = null;
                return posx;
            }

            Sprite s;
            float width;
            Vector2 size, offsetPos;
            switch (style)
            {
                case CharStyle.Normal:
                default:
                    s = chari.Normal;
                    width = chari.NormalWidth;
                    offsetPos = chari.NormalOffset;
                    size = chari.NormalScale;
                    break;
                case CharStyle.Superscript:
                    s = chari.Superscript;
                    width = chari.SuperWidth;
                    offsetPos = chari.SuperOffset;
                    size = chari.SuperScale;
                    break;
                case CharStyle.Subscript:
                    s = chari.Subscript;
                    width = chari.SubWidth;
                    offsetPos = chari.SubOffset;
                    size = chari.SubScale;
                    break;
            }
            img.sprite = s;
            img.color = Color;
            // Size comes from the sprite's pixel rect and the style's scale from localScale, so
            // width here and in the table stay consistent.
            img.rectTransform.sizeDelta = img.sprite.rect.size;
            img.rectTransform.localScale = new Vector3(size.x, size.y, 1f);

            // Half-width steps put the anchor at the glyph's centre. From posx 0 with width 20,
            // the glyph sits at 10 plus its offset and the next one starts at 20.
            posx += width * 0.5f;
            img.rectTransform.anchoredPosition = new Vector2(posx + offsetPos.x, offsetPos.y);
            posx += width * 0.5f;
            return posx;
        }

        /// <summary>
        /// Same placement as SetNum, but it also turns the slot's Outline off for spaces and on for
        /// every other character.
        /// </summary>
        private float SetNumCheckOutline(float posx, int index, char c)
        {
            var img = TextImages[index].Image;
            var style = TextImages[index].Style;

            if (c >= 256)
                c = '?';

            var outline = mOutlines[index];
            // The outline is set before the table lookup, so it is updated even for characters
            // that have no entry.
            outline.enabled = !(c == ' ');

            var chari = mChars[c];
            if (chari == null)
            {
                img.rectTransform.sizeDelta = new Vector2(0f, 0f);
                img.sprite = null;
                return posx;
            }

            Sprite s;
            float width;
            Vector2 size, offsetPos;
            switch (style)
            {
                case CharStyle.Normal:
                default:
                    s = chari.Normal;
                    width = chari.NormalWidth;
                    offsetPos = chari.NormalOffset;
                    size = chari.NormalScale;
                    break;
                case CharStyle.Superscript:
                    s = chari.Superscript;
                    width = chari.SuperWidth;
                    offsetPos = chari.SuperOffset;
                    size = chari.SuperScale;
                    break;
                case CharStyle.Subscript:
                    s = chari.Subscript;
                    width = chari.SubWidth;
                    offsetPos = chari.SubOffset;
                    size = chari.SubScale;
                    break;
            }
            img.sprite = s;
            img.color = Color;
            img.rectTransform.sizeDelta = img.sprite.rect.size;
            img.rectTransform.localScale = new Vector3(size.x, size.y, 1f);

            posx += width * 0.5f;
            img.rectTransform.anchoredPosition = new Vector2(posx + offsetPos.x, offsetPos.y);
            posx += width * 0.5f;
            return posx;
        }

        [UnityEngine.HideInInspector]
        public float Width;
        public bool EditorUpdate;
        public TypesettingTextImages Images;
        public bool CheckSpaceOutline;
        private TypesettingTextImages.CharInfo[] mChars;
        private UnityEngine.UI.Outline[] mOutlines;
        /// <summary>
        /// Copy of CheckSpaceOutline taken in Awake. mOutlines exists only when it was true then,
        /// so changing the public flag later has no effect.
        /// </summary>
        private bool bCheckSpaceOutline;

        void Awake()
        {
            // InitData returns early after its first run, so several texts can share one table.
            Images.InitData();
            mChars = Images.CharTable;
            bCheckSpaceOutline = CheckSpaceOutline;
            if (bCheckSpaceOutline)
            {
                mOutlines = new Outline[TextImages.Length];
                for (int i = 0; i < mOutlines.Length; i++)
                {
                    mOutlines[i] = TextImages[i].Image.GetComponent<Outline>();
                }
            }
        }

        void Start()
        {
            if (AutoStart)
            {
                Text = StartText;
            }
        }

        [InspectorButton("eGetImages")]
        public int GetImages;
    }
}
