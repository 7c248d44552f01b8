// SortingLayerModifier gives its renderer the sorting layer and order set on it.
using BelteMex;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    public class SortingLayerModifierTests
    {
        [Fact]
        public void RendererTakesTheLayerAndOrder()
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
            var go = new GameObject("particles");
            var renderer = go.AddComponent<MeshRenderer>();
            // The modifier sits on the same object as the renderer it sets.
            var modifier = go.AddComponent<SortingLayerModifier>();
            modifier.LayerName = "Foreground";
            modifier.Order = 3;
            // One step runs the modifier's start-up code, after which the renderer carries layer
            // Foreground and order 3.
            PlayerLoop.Step();
            Assert.Equal("Foreground", renderer.sortingLayerName);
            Assert.Equal(3, renderer.sortingOrder);
        }
    }
}
