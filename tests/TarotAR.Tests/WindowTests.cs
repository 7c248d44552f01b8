// The window kit: WindowPopup pops a window up and down through its WindowScaleController; through UIDrag
// and the WindowLayerController, a touched window comes to the front, its bar drags it and its corner
// handles resize it.
using BelteMex.UI;
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class WindowTests
    {
        /// <summary>
        /// Holds the parts of one window that Make builds, so the test can reach each of them by
        /// name.
        /// </summary>
        class Window
        {
            public RectTransform Root, Bar, Panel, LeftTop, RightTop, LeftBottom, RightBottom;
            public WindowScaleController Scale;
            public WindowPopup Popup;
            public WindowLayer Layer;
        }

        /// <summary>
        /// Builds a window under the drag root: a 1080 by 1920 canvas root, a 400 by 300 bar at
        /// horizontal offset x, a matching panel, four 40 by 40 corner handles and a close button
        /// on the right-top handle, then links the scale controller and popup to them.
        /// </summary>
        static Window Make(string name, UIDrag drag, float x)
        {
            var w = new Window { Root = UIScene.Rect(name, drag.transform, 1080, 1920) };
            var canvas = w.Root.gameObject.AddComponent<Canvas>();
            w.Root.gameObject.AddComponent<GraphicRaycaster>();
            var bar = UIScene.Add<WindowDragController>("Bar", w.Root, 400, 300, x, 0);
            (w.Bar, bar.IsWindow, bar.CloneParent) = ((RectTransform)bar.transform, true, w.Root.gameObject);
            // Zero scale is the closed state; Hide returns the bar to it.
            w.Bar.localScale = Vector3.zero;
            w.Layer = bar.gameObject.AddComponent<WindowLayer>();
            (w.Layer.WindowRoot, w.Layer.WindowCanvas) = (w.Root, canvas);
            w.Panel = UIScene.Add<Image>("Panel", w.Root, 400, 300, x, 0).rectTransform;
            // The panel takes no raycasts, so a touch over the window reaches the bar instead.
            w.Panel.GetComponent<Image>().raycastTarget = false;
            w.Scale = UIScene.Rect("Scaler", UIScene.Rect("Controls", w.Root, 10, 10), 10, 10).gameObject.AddComponent<WindowScaleController>();
            var handles = new RectTransform[4];
            w.Layer.SubLayer = new UILayer[4];
            for (int i = 0; i < 4; i++)
            {
                var handle = UIScene.Add<WindowDragController>("Handle" + i, w.Root, 40, 40);
                (handle.CloneParent, handle.WindowScaleController) = (w.Root.gameObject, w.Scale);
                // Each handle gets a UILayer in SubLayer, in the order LeftTop, RightTop,
                // LeftBottom, RightBottom.
                w.Layer.SubLayer[i] = handle.gameObject.AddComponent<UILayer>();
                handles[i] = (RectTransform)handle.transform;
            }
            (w.LeftTop, w.RightTop, w.LeftBottom, w.RightBottom) = (handles[0], handles[1], handles[2], handles[3]);
            UIScene.Add<Button>("Close", w.RightTop, 20, 20);
            bar.WindowScaleControllerWindow = w.Scale;
            var s = w.Scale;
            (s.WindowScaleTarget, s.ScaleTargetLevel2, s.UIDragSystem, s.ControllerOutOfWindow) = (w.Bar, w.Panel, drag, true);
            (s.LeftTop, s.RightTop, s.LeftBottom, s.RightBottom) = (w.LeftTop, w.RightTop, w.LeftBottom, w.RightBottom);
            w.Popup = w.Root.gameObject.AddComponent<WindowPopup>();
            w.Popup.Target = w.Bar;
            return w;
        }

        [Fact]
        public void WindowsPopUpComeToTheFrontAndAreDraggedAndResized()
        {
            var drag = UIScene.Begin();
            var layers = drag.gameObject.AddComponent<WindowLayerController>();
            // The drag root calls the layer controller's methods by name through the four
            // CurMonoBehaviour slots.
            drag.ModifyCloneOnly = false;
            (drag.CurMonoBehaviour1, drag.DoDestroyObjectMethod) = (layers, "DoDestroyObject");
            (drag.CurMonoBehaviour2, drag.ObjectFilterMethod) = (layers, "ObjectFilter");
            (drag.CurMonoBehaviour3, drag.ObjectModifierMethod) = (layers, "ObjectModifier");
            (drag.CurMonoBehaviour4, drag.ObjectUpdateMethod) = (layers, "ObjectUpdate");
            var a = Make("WindowA", drag, -100);
            var b = Make("WindowB", drag, 100);
            layers.TopUIObjects = new[] { a.Layer, b.Layer };
            UIScene.Wake(drag);
            // Before any Show, the handles' images are off.
            Assert.False(a.RightBottom.GetComponent<Image>().enabled);

            a.Popup.Show();
            b.Popup.Show();
            PlayerLoop.RunFor(0.1f);
            // After 0.1 s the panel is partly scaled; after 0.4 s in all the popup has finished
            // and the handles show.
            Assert.InRange(a.Panel.localScale.x, 0.01f, 0.99f);
            PlayerLoop.RunFor(0.3f);
            Assert.True(a.Popup.State);
            Assert.Equal(Vector3.one, a.Bar.localScale);
            Assert.True(a.RightBottom.GetComponent<Image>().enabled);
            // The bar at x -100 spans -300 to 100 and y -150 to 150; the handle's centre sits 20
            // inside that corner: 100 - 20 = 80, -150 + 20 = -130.
            Assert.Equal(new Vector2(80, -130), a.RightBottom.anchoredPosition);
            Assert.Same(a.RightTop, a.Scale.CloseButton.transform.parent);

            // B lies over A; a drag where A alone is brings A to the front and moves it and its handles.
            UIScene.Drag(new Vector2(-250, 100), new Vector2(-200, 150));
            // Coming to the front raises A's sibling index, canvas sorting order and layer depth
            // above B's.
            Assert.Equal(1, a.Root.GetSiblingIndex());
            Assert.Equal(20, a.Root.GetComponent<Canvas>().sortingOrder);
            Assert.True(a.Layer.uiLayer.Depth > b.Layer.uiLayer.Depth);
            // The bar moves from (-100, 0) to (-50, 50), the panel goes with it, and the handle
            // moves from (80, -130) to (130, -80).
            Assert.Equal(new Vector2(-50, 50), a.Bar.anchoredPosition);
            Assert.Equal(new Vector2(-50, 50), a.Panel.anchoredPosition);
            Assert.Equal(new Vector2(130, -80), a.RightBottom.anchoredPosition);

            // Now on top, A is taken where both lie; its corner handle resizes it, keeping its ratio.
            UIScene.Drag(new Vector2(130, -80), new Vector2(330, -230));
            Assert.Equal(new Vector2(100, 0), b.Bar.anchoredPosition);
            Assert.Equal(1.5f, a.Bar.localScale.x, 2);
            Assert.Equal(a.Bar.localScale.x, a.Bar.localScale.y, 2);
            Assert.Equal(a.Bar.localScale, a.Panel.localScale);

            // Hide scales the bar back to zero within 0.4 s and turns the handle images off again.
            a.Popup.Hide();
            PlayerLoop.RunFor(0.4f);
            Assert.False(a.Popup.State);
            Assert.Equal(Vector3.zero, a.Bar.localScale);
            Assert.False(a.RightBottom.GetComponent<Image>().enabled);
        }
    }
}
