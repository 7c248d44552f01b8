/*
 * Wraps a UI Text by inserting line breaks, once, when the component starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

namespace TarotAR
{
    public class TextAutoBr : MonoBehaviour
    {
        public Text TargetText;
        public int TextWidth;

        void Start()
        {
            TargetText.text = AutoBr(TargetText);
        }

        void Update()
        {

        }

        /// <summary>
        /// A break is appended after the character that brings the current line to TextWidth bytes
        /// in Encoding.Default. Characters that encode to several bytes therefore fill a line
        /// sooner. With one-byte characters and TextWidth 10, a break follows every tenth
        /// character.
        /// </summary>
        public string AutoBr(Text text)
        {
            string str = text.text;

            string showStr = "";
            string ShowOneStr = "";

            int StrLen = 0;

            for (int i = 0; i < str.Length; i++)
            {
                StrLen += 1;
                showStr += str[i].ToString();
                ShowOneStr += str[i].ToString();

                byte[] byte_array = Encoding.Default.GetBytes(ShowOneStr);
                int lenB = byte_array.Length;

                if (lenB >= TextWidth)
                {
                    showStr += '\n';
                    StrLen = 0;

                    Debug.Log((ShowOneStr.Length).ToString());
                    ShowOneStr = "";
                }

                // An existing line break starts a new line count, so lines already broken in the
                // text are measured from there.
                if (str[i] == '\n')
                {
                    StrLen = 0;
                    Debug.Log((ShowOneStr.Length).ToString());
                    ShowOneStr = "";
                }
            }

            return showStr;
        }
    }
}
