// The layer events (CanvasLayerEvent, UILayerEvent, LineLayerEvent, RendererLayerEvent), wired to a
// WindowLayer's OnChangeLayer: brought to the front, the window takes its canvas, line and renderer along.
using BelteMex.UnityUI;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    public class LayerEventTests
    {
        [Fact]
        public void SortingOrdersFollowTheWindowCanvas()
        {
            // UIScene.Begin gives the drag root that holds both the WindowLayerController and the
            // window.
            var drag = UIScene.Begin();
            var layers = drag.gameObject.AddComponent<WindowLayerController>();
            var window = UIScene.Rect("Window", drag.transform, 400, 300);
            var layer = window.gameObject.AddComponent<WindowLayer>();
            (layer.WindowRoot, layer.WindowCanvas) = (window, window.gameObject.AddComponent<Canvas>());
            UIScene.Rect("Other", drag.transform, 10, 10);
            var canvasEvent = window.gameObject.AddComponent<CanvasLayerEvent>();
            (canvasEvent.Canvas, canvasEvent.WindowLayer) = (UIScene.Rect("Sub", window, 10, 10).gameObject.AddComponent<Canvas>(), layer);
            var uiEvent = window.gameObject.AddComponent<UILayerEvent>();
            (uiEvent.LayerModify, uiEvent.WindowLayer, uiEvent.OrderOffset) = (UIScene.Rect("Sub2", window, 10, 10).gameObject.AddComponent<Canvas>(), layer, 2);
            var lineEvent = window.gameObject.AddComponent<LineLayerEvent>();
            (lineEvent.line, lineEvent.WindowLayer) = (new GameObject("Line").AddComponent<LineRenderer>(), layer);
            var rendererEvent = window.gameObject.AddComponent<RendererLayerEvent>();
            (rendererEvent.Renderer, rendererEvent.WindowLayer, rendererEvent.OrderOffset) = (new GameObject("Mesh").AddComponent<MeshRenderer>(), layer, 3);
            // All four events listen to the window layer's OnChangeLayer, so one call to
            // SetWindowToTop moves every sorting order together.
            layer.OnChangeLayer.AddPersistentListener(canvasEvent.OnChangeLayer);
            layer.OnChangeLayer.AddPersistentListener(uiEvent.OnChangeLayer);
            layer.OnChangeLayer.AddPersistentListener(lineEvent.OnChangeLayer);
            layer.OnChangeLayer.AddPersistentListener(rendererEvent.OnChangeLayer);
            layers.TopUIObjects = new[] { layer };
            // Wake runs the drag root's startup only after every field and listener above is in
            // place.
            UIScene.Wake(drag);

            // The window is the only top UI object, and SetWindowToTop takes its index as the
            // string "0". The window canvas ends at sorting order 20.
            layers.SetWindowToTop("0");
            Assert.Equal(20, layer.WindowCanvas.sortingOrder);
            // UILayerEvent and RendererLayerEvent land at the window's 20 plus their offsets of 2
            // and 3, giving 22 and 23. The canvas and line events have no offset set and land one
            // above the window at 21.
            Assert.Equal((21, 22, 21, 23), (canvasEvent.Canvas.sortingOrder, uiEvent.LayerModify.sortingOrder, lineEvent.line.sortingOrder, rendererEvent.Renderer.sortingOrder));
        }
    }
}
