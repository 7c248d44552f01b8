/*
 * Builds a row of sprite images from a list of characters. Each character becomes one child Image,
 * and the row is laid out left to right and then shifted so it is centred on this object.
 * GenerateText first wipes every existing child. For each character it picks the sprite from the
 * table array that matches the character's style and sizes the Image to that sprite's pixel rect.
 * At the end it writes the row's total width and tallest height back onto the component. A
 * character with no matching sprite is skipped and leaves no gap.
 */
using UnityEngine;
using System.Collections.Generic;
using BelteMex.ProgramTool;
using UnityEngine.UI;
namespace BelteMex.GUITool
{
    [SLua.CustomLuaClass]
    public class UITextTypesetting : MonoBehaviour
    {
        [UnityEngine.SerializeField,ObjectField( "Char List", new[] { "showFolder", } )]
        public List< TypesettingChar > Text;
        [BelteMex.ProgramTool.ObjectField("Sprite Table")]
        public UITextSpriteTable SpriteTable;
        [BelteMex.ProgramTool.ObjectField("Pixel Height")]
        public float PixelHeight;
        [BelteMex.ProgramTool.ObjectField("Pixel Width")]
        public float PixelWidth;
        [BelteMex.ProgramTool.ObjectField("Pixel Width")]
        public float CharDistance;
        bool showFolder;
        void Start() {
        }

        public int GetTotalSize()
        {
            return 0;
        }
        public static void GenerateText( UITextTypesetting text , bool inEditor )
        {
            if ( text == null || text.Text == null ) return;

            UITextSpriteTable table = text.SpriteTable;
            if ( table == null || table.Sprites == null) return;

            List< RectTransform > ImageList = new List< RectTransform >();
            float StartX = 0;

            // Children are copied into a list before anything is destroyed, because
            // DestroyImmediate removes a child at once, which would shift the indices and
            // childCount during a direct loop.
            var children = new List< Transform >();
            for( int i = 0 ; i < text.gameObject.transform.childCount ; i++ )
            {
                children.Add( text.gameObject.transform.GetChild(i) );
            }

            for ( int i = 0; i < children.Count ; i ++ )
            {
                // The editor path uses DestroyImmediate because Destroy is deferred to the end of
                // the frame and cannot be called outside play mode.
                if ( inEditor )
                    GameObject.DestroyImmediate( children[i].gameObject );
                else
                    GameObject.Destroy( children[i].gameObject );
            }
            children.Clear();
            float maxHeight = 0;
            for ( int i = 0 ; i < text.Text.Count ; i ++ )
            {
                UITextSprite sprite = null;
                UITextSprite[] selectSprites;
                // Normal style reads the main Sprites array, Superscript reads SuperscriptSprites,
                // and every other style falls through to SubscriptSprites.
                if ( text.Text[ i ].Style == TypesettingCharStyle.Normal )
                {
                    selectSprites = table.Sprites;
                }
                else
                {
                    if ( text.Text[ i ].Style == TypesettingCharStyle.Superscript )
                        selectSprites = table.SuperscriptSprites;
                    else 
                        selectSprites = table.SubscriptSprites;
                }

                for ( int j = 0 ; j < selectSprites.Length ; j ++ )
                {
                    // The first entry with a non-null sprite and the same character wins. A '\0'
                    // character never matches, so it produces no image.
                    if ( selectSprites[ j ].Sprite != null)
                    {
                        if ( text.Text[ i ].Char != '\0' && selectSprites[ j ].Char == text.Text[ i ].Char )
                        {
                            sprite = selectSprites[ j ];
                            break;
                        }
                    }
                }   

                if ( sprite != null )
                {
                   
                    GameObject gameObject = new GameObject( "Character [" + text.Text[ i ].Char + "]" );

                    Image image = gameObject.AddComponent< Image >();
                    image.sprite = sprite.Sprite;

                    RectTransform trans = gameObject.GetComponent< RectTransform >();
                    
                    ImageList.Add( trans );

                    // Set parent
                    gameObject.transform.parent = text.gameObject.transform;

                    Vector3 localPosition = trans.localPosition;
                    localPosition.z = 0;
                    trans.localPosition = localPosition;
                    // Set default scale 1
                    trans.localScale = new Vector3( 1 , 1 , 1 );
                    trans.sizeDelta = new Vector2( sprite.Sprite.rect.width , sprite.Sprite.rect.height );

                    // Each character advances StartX by CharDistance plus its own width and is
                    // placed at its centre. With CharDistance 2 and widths 10 and 20, the centres
                    // land at 7 and 24, and StartX ends at 34.
                    StartX += text.CharDistance;
                    StartX += sprite.Sprite.rect.width / 2;
                    trans.anchoredPosition = new Vector2( StartX , 0 );
                    StartX += sprite.Sprite.rect.width / 2;

                    if ( maxHeight < sprite.Sprite.rect.height ) maxHeight = sprite.Sprite.rect.height;
                }
            }
            // Shifting every centre left by half the total width centres the row on the parent, so
            // in the example 7 and 24 become -10 and 7.
            for ( int k = 0; k < ImageList.Count ; k ++ )
            {
                Vector2 p = ImageList[ k ].anchoredPosition;
                p.x -= StartX / 2;
                ImageList[ k ].anchoredPosition = p;
            }
            // PixelWidth includes the CharDistance gap before the first character. PixelHeight is
            // the tallest sprite, or 0 when no character found a sprite.
            text.PixelWidth = StartX;
            text.PixelHeight = maxHeight;
        }

    } 
}
