/*
 * Holds per-character sprite settings and builds from them a table of 256 entries indexed by
 * character code. InitData runs once and copies each entry. It stores widths as the sprite's pixel
 * width times its x scale for the normal, superscript and subscript forms. When NumberSameWidth is
 * set, every digit is given the widest digit's widths so that numbers don't shift as they change.
 * CharTable stays null until InitData has run.
 */
using UnityEngine;
using UnityEngine.UI;
using SysXml = System.Xml;

namespace BelteMex.GUITool
{
    public class TypesettingTextImages : MonoBehaviour
    {
        [System.Serializable]
        public class CharInfo
        {
            public string CharID;
            public Sprite Normal;
            [UnityEngine.HideInInspector]
            public float NormalWidth;
            public Vector2 NormalOffset = new Vector2(0f, 0f);
            public Vector2 NormalScale = new Vector2(1f, 1f);

            public Sprite Superscript;
            [UnityEngine.HideInInspector]
            public float SuperWidth;
            public Vector2 SuperOffset = new Vector2(0f, 0f);
            public Vector2 SuperScale = new Vector2(1f, 1f);

            public Sprite Subscript;
            [UnityEngine.HideInInspector]
            public float SubWidth;
            public Vector2 SubOffset = new Vector2(0f, 0f);
            public Vector2 SubScale = new Vector2(1f, 1f);
            
            /// <summary>
            /// Example: a sprite 32 pixels wide with a scale of 0.5 gives 16. A missing sprite
            /// gives 0, so that form takes no space.
            /// </summary>
            private float getWidth(Sprite s, Vector2 scale)
            {
                if (s != null)
                    return s.rect.size.x * scale.x;
                return 0f;
            }

            /// <summary>
            /// Fills the given info and recomputes the three widths from the sprites and scales.
            /// Any width already stored here is not copied.
            /// </summary>
            public void CopyAndCalData(CharInfo info)
            {
                info.CharID = CharID;
                info.Normal = Normal;
                info.NormalWidth = getWidth(Normal, NormalScale);
                info.NormalOffset = NormalOffset;
                info.NormalScale = NormalScale;

                info.Superscript = Superscript;
                info.SuperWidth = getWidth(Superscript, SuperScale);
                info.SuperOffset = SuperOffset;
                info.SuperScale = SuperScale;

                info.Subscript = Subscript;
                info.SubWidth = getWidth(Subscript, SubScale);
                info.SubOffset = SubOffset;
                info.SubScale = SubScale;
            }
        }

        public CharInfo[] Chars;
        private CharInfo[] mCharTable;
        public CharInfo[] CharTable { get { return mCharTable; } }
        private bool mDataInited;
        public bool NumberSameWidth = true;
        
        /// <summary>
        /// Grows the array to len, keeping existing values and filling new places with val. For a
        /// of length 2 and len 4, the result is [a0, a1, val, val]. Arrays already long enough are
        /// left unchanged.
        /// </summary>
        void checkData(ref Vector2[] a, int len, Vector2 val)
        {
            if (a.Length < len)
            {
                Vector2[] na = new Vector2[len];
                int i;
                for (i = 0; i < a.Length; i++)
                {
                    na[i] = a[i];
                }
                for (; i < len; i++)
                {
                    na[i] = val;
                }
                a = na;
            }
        }

        public void InitData()
        {
            // Later calls do nothing, so edits to Chars after the first call never reach the
            // table.
            if (mDataInited)
                return;

            if (mCharTable == null)
                mCharTable = new CharInfo[256];

            float normw = 0f;
            float superw = 0f;
            float subw = 0f;
            for (int i = 0; i < Chars.Length; i++)
            {
                // Only CharID's first character is the key. A later entry with the same first
                // character replaces the earlier one.
                char c = Chars[i].CharID[0];
                // Entries keyed at 256 or above are skipped and never reach the table.
                if (c >= 0x00 && c < 256)
                {
                    int k = c;
                    mCharTable[k] = new CharInfo();
                    Chars[i].CopyAndCalData(mCharTable[k]);
                    // Tracks the widest digit for each style. Normal widths of 18, 22 and 20 make
                    // all digits 22 wide.
                    if (NumberSameWidth && c >= '0' && c <= '9')
                    {
                        float w = mCharTable[k].NormalWidth;
                        if (w > normw)
                            normw = w;
                        w = mCharTable[k].SuperWidth;
                        if (w > superw)
                            superw = w;
                        w = mCharTable[k].SubWidth;
                        if (w > subw)
                            subw = w;
                    }
                }
            }

            if (NumberSameWidth)
            {
                // Overwrites the widths of every entry from '0' to '9' with the maxima found
                // above; a digit with no entry stays empty.
                for (int i = '0'; i <= '9'; i++)
                {
                    if (mCharTable[i] == null)
                        continue;
                    mCharTable[i].NormalWidth = normw;
                    mCharTable[i].SuperWidth = superw;
                    mCharTable[i].SubWidth = subw;
                }
            }

            mDataInited = true;
        }

        void Start()
        {
        }
    }
}
