// DropDownList with DropDownListFrame: a tap on the control opens the list and stretches the frame with
// their animations, taps during them are dropped, and the next tap closes both.
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class ItemFader : MonoBehaviour
    {
        public void Fade(GameObject item, float shown) { item.GetComponent<Image>().color = new Color(1, 1, 1, shown); }
    }

    public class DropDownListTests
    {
        [Fact]
        public void ControlTapsOpenAndCloseTheListAndItsFrame()
        {
            // The root that every test object is parented to; both components get it as UIRoot.
            var drag = UIScene.Begin();
            var control = UIScene.Add<Image>("Menu", drag.transform, 200, 60, 0, 200);
            var frame = UIScene.Rect("Frame", drag.transform, 200, 400).gameObject.AddComponent<DropDownListFrame>();
            var list = frame.gameObject.AddComponent<DropDownList>();
            list.UIRoot = frame.UIRoot = drag.gameObject;
            list.ControlUI = frame.ControlUI = control.gameObject;
            // The list starts collapsed, so after Wake each item sits at StartPosition (0, 200)
            // with alpha 0, as the first asserts check.
            list.IsCollapsed = true;
            (list.StartPosition, list.TargetPosition) = (new Vector2(0, 200), new Vector2(0, -100));
            list.UIList = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                list.UIList[i] = UIScene.Add<Image>("Item" + i, drag.transform, 200, 60).gameObject;
                // Items overlap the control's spot at (0, 200), so they must not catch raycasts or
                // the taps aimed at the control would miss it.
                list.UIList[i].GetComponent<Image>().raycastTarget = false;
            }
            (list.CurMonoBehaviour1, list.ObjectModifierMethod) = (frame.gameObject.AddComponent<ItemFader>(), "Fade");
            frame.DropDownList = list;
            frame.PositionAxis = DropDownListFrame.Axis.Y;
            (frame.StartPosition, frame.TargetPosition) = (200, -100);
            frame.TopFrame = UIScene.Add<Image>("Top", frame.transform, 200, 20);
            frame.CenterFrame = UIScene.Add<Image>("Centre", frame.transform, 200, 0);
            frame.BottomFrame = UIScene.Add<Image>("Bottom", frame.transform, 200, 20);
            // The frame pieces also lie over the control, so they are made raycast-transparent for
            // the same reason as the items.
            foreach (var g in frame.GetComponentsInChildren<Image>()) g.raycastTarget = false;
            UIScene.Wake(drag);
            Assert.Equal(new Vector2(0, 200), ((RectTransform)list.UIList[2].transform).anchoredPosition);
            Assert.Equal(0f, list.UIList[2].GetComponent<Image>().color.a);

            // The first tap starts opening, so the list reports both animating and showing.
            UIPointer.Tap(control.gameObject);
            Assert.True(list.IsAnimating && list.IsShowFolder);
            // This tap lands while the animation runs and is dropped; a tap that counted would
            // have closed the list again.
            UIPointer.Tap(control.gameObject);
            Assert.True(list.IsShowFolder);
            // The frame's bottom keeps up with the last item.
            PlayerLoop.RunFor(0.15f);
            // Sampled mid-animation, the last item must lie strictly between its end points, and
            // the bottom frame must sit at the same y to one decimal.
            float last = ((RectTransform)list.UIList[2].transform).anchoredPosition.y;
            Assert.InRange(last, -90f, 190f);
            Assert.Equal(last, frame.BottomFrame.rectTransform.anchoredPosition.y, 1);
            PlayerLoop.RunFor(0.45f);
            Assert.False(list.IsAnimating);
            for (int i = 0; i < 3; i++)
                Assert.Equal(new Vector2(0, 100 - 100 * i), ((RectTransform)list.UIList[i].transform).anchoredPosition);
            Assert.Equal(1f, list.UIList[0].GetComponent<Image>().color.a);
            Assert.Equal(-100f, frame.BottomFrame.rectTransform.anchoredPosition.y);
            // 280 is the 300 between StartPosition 200 and TargetPosition -100, less 20.
            Assert.Equal(280f, frame.CenterFrame.rectTransform.sizeDelta.y);

            UIPointer.Tap(control.gameObject);
            PlayerLoop.RunFor(0.6f);
            Assert.False(list.IsShowFolder);
            Assert.Equal(new Vector2(0, 200), ((RectTransform)list.UIList[0].transform).anchoredPosition);
            Assert.Equal(200f, frame.BottomFrame.rectTransform.anchoredPosition.y);
            // After closing, the bottom frame is back at StartPosition and the centre has shrunk
            // to zero height.
            Assert.Equal(0f, frame.CenterFrame.rectTransform.sizeDelta.y);

            // Opening upwards, the centre lies between the top frame at -100 and the bottom one at 200.
            (frame.StartPosition, frame.TargetPosition) = (-100, 200);
            // With the positions swapped the frame opens upwards. The centre's y of 50 is the
            // midpoint of -100 and 200, and its height is again 280.
            UIPointer.Tap(control.gameObject);
            PlayerLoop.RunFor(0.6f);
            Assert.Equal((50f, 280f), (frame.CenterFrame.rectTransform.anchoredPosition.y, frame.CenterFrame.rectTransform.sizeDelta.y));
        }
    }
}
