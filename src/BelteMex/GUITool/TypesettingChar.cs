/*
 * Describes one typeset character exposed to Lua through SLua: its style, character code, pixel
 * width and x offset. The constructor sets only the code and style, so the width and offset start
 * at 0.
 */
using UnityEngine;
using UnityEngine.UI;
using SLua;

namespace BelteMex.GUITool
{
    public enum TypesettingCharStyle
    {
        Normal = 0,
        Superscript = 1,
        Subscript = 2,
    }

    [CustomLuaClass]
    [System.Serializable]
    public class TypesettingChar
    {
        public TypesettingCharStyle Style;
        public int Char;
        public int PixelWidth;
        public int OffsetX;

        public TypesettingChar(TypesettingCharStyle style, char c)
        {
            Char = c;
            Style = style;
        }
    }
}
