/*
 * Holds a manual text style, which is normal, subscript or superscript, and a root flag; Start
 * does nothing.
 */
using UnityEngine;

namespace BelteMex.UnityUI
{
    public class TextEffect : MonoBehaviour
    {
		public enum TextManualStyle
		{
			Normal,
			SubScript,
			SuperScript
		}

		public TextManualStyle ManualStyle;

		public bool IsRoot;

        // Use this for initialization
        void Start()
        {

        }
    } 
}
