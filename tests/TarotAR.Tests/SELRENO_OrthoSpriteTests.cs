// SELRENO_OrthoSprite sizes its object from its sprite's texture size, or from a direct scale.
using BelteMex;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    public class SELRENO_OrthoSpriteTests
    {
        [Fact]
        public void SpriteIsScaledToItsPixelSize()
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
            var go = new GameObject("sprite");
            // The texture is 128 x 64 pixels; the sprite rect covers only 32 x 32 of it.
            go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(128, 64), new Rect(0, 0, 32, 32), Vector2.zero);
            var ortho = go.AddComponent<SELRENO_OrthoSprite>();
            ortho.XPixel = 64;
            ortho.YPixel = 64;
            PlayerLoop.Step();
            // Asking for 64 x 64 pixels halves x against y, since 64 is half the texture's width
            // and all its height: 5 by 10.
            Assert.Equal(new Vector3(5, 10, 1), go.transform.localScale);

            // Sized to the image, both axes reach 10.
            ortho.SetToImageSize();
            PlayerLoop.Step();
            Assert.Equal(new Vector3(10, 10, 1), go.transform.localScale);
            // With UseScaleSize on, XScale 0.5 takes x back to 5 while y stays 10.
            ortho.UseScaleSize = true;
            ortho.XScale = 0.5f;
            PlayerLoop.Step();
            Assert.Equal(new Vector3(5, 10, 1), go.transform.localScale);
        }
    }
}
