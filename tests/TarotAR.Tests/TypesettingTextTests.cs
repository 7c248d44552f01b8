// Sprite text: TypesettingText lays a string out over its image slots from a TypesettingTextImages
// table; UITextTypesetting builds one Image child per TypesettingChar from its UITextSpriteTable.
using System.Collections.Generic;
using BelteMex.GUITool;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// Each test builds its components in code and drives frames by hand, so results are read only
    /// after an explicit PlayerLoop.Step.
    /// </summary>
    public class TypesettingTextTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts from a reset frame loop.
        /// The step is fixed at 1/60 s with real-time pacing off, so a Step never waits on the
        /// clock.
        /// </summary>
        public TypesettingTextTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
        }

        /// <summary>
        /// Builds a sprite over a whole new texture of the given size, pivot at zero, so its rect
        /// gives the glyph's width and height; height defaults to 20.
        /// </summary>
        static Sprite Glyph(int width, int height = 20)
        {
            return Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), Vector2.zero);
        }

        [Fact]
        public void TextIsLaidOutOverTheSlotsCentredAndDigitsShareOneWidth()
        {
            var go = new GameObject("text", typeof(RectTransform));
            // Kept inactive until the image table, the text and the slots are set, so the
            // components' Awake runs only once all of them are in place.
            go.SetActive(false);
            var images = go.AddComponent<TypesettingTextImages>();
            var chars = new List<TypesettingTextImages.CharInfo>();
            for (char c = '0'; c <= '9'; c++)
                chars.Add(new TypesettingTextImages.CharInfo { CharID = c.ToString(), Normal = Glyph(c == '1' ? 10 : 20) });
            images.Chars = chars.ToArray();
            var text = go.AddComponent<TypesettingText>();
            text.Images = images;
            text.StartText = "10";
            // Three slots: "10" fills two of them and the third is left spare.
            text.TextImages = new TypesettingText.CharImage[3];
            for (int i = 0; i < 3; i++)
            {
                var slot = new GameObject("slot" + i, typeof(RectTransform));
                slot.transform.SetParent(go.transform, false);
                text.TextImages[i] = new TypesettingText.CharImage { Image = slot.AddComponent<Image>() };
            }
            go.SetActive(true);
            PlayerLoop.Step();

            // Both digits take the common 20-pixel width, so "10" is 2 × 20 = 40 wide, not 10 + 20
            // = 30.
            Assert.Equal(40f, text.Width);
            // Centred on 0, the 40-pixel run spans -20..20, so the two 20-pixel cells are centred
            // at -10 and 10.
            Assert.Equal(new Vector2(-10, 0), text.TextImages[0].Image.rectTransform.anchoredPosition);
            Assert.Equal(new Vector2(10, 0), text.TextImages[1].Image.rectTransform.anchoredPosition);
            // The '1' image is still sized to its own 10-pixel sprite inside its 20-pixel cell.
            Assert.Equal(new Vector2(10, 20), text.TextImages[0].Image.rectTransform.sizeDelta);
            // The unused third slot is hidden by a zero alpha.
            Assert.Equal(0f, text.TextImages[2].Image.color.a);
            text.Text = "1234";
            // Text longer than the slots is cut to three characters, and the width becomes 3 × 20
            // = 60.
            Assert.Equal("123", text.Text);
            Assert.Equal(60f, text.Width);
        }

        [Fact]
        public void DigitsShareOneWidthWhenSomeDigitsHaveNoImage()
        {
            var images = new GameObject("images").AddComponent<TypesettingTextImages>();
            images.Chars = new[]
            {
                new TypesettingTextImages.CharInfo { CharID = "1", Normal = Glyph(10) },
                new TypesettingTextImages.CharInfo { CharID = "2", Normal = Glyph(20) },
            };
            // InitData builds CharTable from Chars; only '1' (10 wide) and '2' (20 wide) are given
            // here.
            images.InitData();
            // '1' is given the widest digit's 20 pixels although its own sprite is 10.
            Assert.Equal(20f, images.CharTable['1'].NormalWidth);
            // A digit with no entry gets a null table slot, not a made-up width.
            Assert.Null(images.CharTable['3']);
        }

        [Fact]
        public void GenerateTextMakesOneCentredImagePerCharacter()
        {
            var go = new GameObject("formula", typeof(RectTransform));
            // A child that exists before generation, used to check that old children are removed.
            var old = new GameObject("old", typeof(RectTransform));
            old.transform.SetParent(go.transform, false);
            var table = go.AddComponent<UITextSpriteTable>();
            // 'A' is 10 × 30 in the normal table and '2' is 20 × 12 in the superscript table; 'Z'
            // is in neither.
            table.Sprites = new[] { new UITextSprite { Char = 'A', Sprite = Glyph(10, 30) } };
            table.SuperscriptSprites = new[] { new UITextSprite { Char = '2', Sprite = Glyph(20, 12) } };
            var typesetting = go.AddComponent<UITextTypesetting>();
            typesetting.SpriteTable = table;
            typesetting.CharDistance = 2;
            typesetting.Text = new List<TypesettingChar>
            {
                new TypesettingChar(TypesettingCharStyle.Normal, 'A'),
                new TypesettingChar(TypesettingCharStyle.Superscript, '2'),
                new TypesettingChar(TypesettingCharStyle.Normal, 'Z'),
            };

            UITextTypesetting.GenerateText(typesetting, false);
            PlayerLoop.Step();
            // Checked after a frame; Unity's overloaded == reports a destroyed object as null.
            Assert.True(old == null);
            // 'Z' has no sprite, so only 'A' and the superscript '2' get an Image child.
            Assert.Equal(2, go.transform.childCount);
            var a = (RectTransform)go.transform.GetChild(0);
            var two = (RectTransform)go.transform.GetChild(1);
            Assert.Same(table.Sprites[0].Sprite, a.GetComponent<Image>().sprite);
            // The asserted values fit a 34-pixel span centred on 0, with the 2-pixel gap before
            // each glyph: -17 + 2 + 5 = -10 for 'A', then -10 + 5 + 2 + 10 = 7 for '2'.
            Assert.Equal(new Vector2(-10, 0), a.anchoredPosition);
            Assert.Equal(new Vector2(7, 0), two.anchoredPosition);
            Assert.Equal(new Vector2(20, 12), two.sizeDelta);
            // 34 = 2 + 10 + 2 + 20: two gaps plus the two glyph widths.
            Assert.Equal(34f, typesetting.PixelWidth);
            // The height is the taller glyph's 30, not the sum with the superscript's 12.
            Assert.Equal(30f, typesetting.PixelHeight);
        }
    }
}
