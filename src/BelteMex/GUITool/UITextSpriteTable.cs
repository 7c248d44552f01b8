/*
 * Pairs character codes with sprites in three inspector arrays, for normal, superscript and
 * subscript glyphs, alongside a parent GameObject. It holds data only; the shown code gives it no
 * behaviour.
 */
using UnityEngine;
using BelteMex.ProgramTool;

namespace BelteMex.GUITool
{
    [System.Serializable]
    public class UITextSprite
    {
        public int Char;
        public Sprite Sprite;
    }

    public class UITextSpriteTable : MonoBehaviour
    {
        bool showFolder;
        [ObjectField("CharacterSprites", new[] { "showFolder" })]
        [SerializeField]
        public UITextSprite[] Sprites;

        bool showFolder2;
        [SerializeField]
        [ObjectField("SuperscriptSprites", new[] { "showFolder2" })]
        public UITextSprite[] SuperscriptSprites;

        bool showFolder3;
        [SerializeField]
        [ObjectField("SubscriptSprites", new[] { "showFolder3" })]
        public UITextSprite[] SubscriptSprites;

        [ObjectField("Parent")]
        public GameObject ParentObj;

        // Use this for initialization
        void Start()
        {

        }
    }
}
