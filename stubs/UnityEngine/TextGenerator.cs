// Stand-in for UnityEngine.TextGenerator and TextGenerationSettings. No font exists here: the
// placeholder font is monospaced, each character half the font size wide and a CJK character
// (U+2E80 on) the whole font size.
namespace UnityEngine
{
    public struct TextGenerationSettings
    {
        public int fontSize;
        public Vector2 generationExtents;
    }

    public class TextGenerator
    {
        /// <summary>Characters in the text's last mesh (set when a Text builds its mesh).</summary>
        public int characterCountVisible { get; internal set; }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            float width = 0f;
            foreach (char c in str)
                width += c >= '\u2E80' ? settings.fontSize : settings.fontSize * 0.5f;
            return width;
        }
    }
}
