// SubMenu: OnClick("x y state") moves the menu there and slides and fades its two windows in; the same
// state again slides them out.
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class SubMenuTests
    {
        [Fact]
        public void ClicksShowAndHideTheWindows()
        {
            var drag = UIScene.Begin();
            var menu = UIScene.Rect("SubMenu", drag.transform, 400, 400).gameObject.AddComponent<SubMenu>();
            menu.CanvasGroup = menu.gameObject.AddComponent<CanvasGroup>();
            menu.LeftWindow = UIScene.Rect("Left", menu.transform, 100, 100, -100, 0);
            menu.RightWindow = UIScene.Rect("Right", menu.transform, 100, 100, 100, 0);
            menu.LeftImages = new[] { menu.LeftWindow.gameObject.AddComponent<Image>() };
            menu.RightTexts = new[] { menu.RightWindow.gameObject.AddComponent<Text>() };
            // The sliders are only switched on and off here.
            foreach (var side in new[] { "LeftSlider", "RightSlider" })
            {
                var holder = UIScene.Rect(side, menu.transform, 10, 10).gameObject;
                holder.SetActive(false);
                var slider = holder.AddComponent<BelteMex.UnityUI.Slider>();
                if (side == "LeftSlider") menu.LeftSlider = slider; else menu.RightSlider = slider;
            }
            UIScene.Wake(drag);
            Assert.Equal((-200f, 0f), (menu.LeftWindow.anchoredPosition.y, menu.LeftImages[0].color.a));
            Assert.False(menu.LeftSlider.enabled);

            menu.OnClick("120 -80 colour");
            Assert.Equal(new Vector2(120, -80), menu.rectTransform.anchoredPosition);
            // About 30 steps, each waiting out its 1/60 s.
            PlayerLoop.RunFor(0.25f);
            Assert.InRange(menu.RightWindow.anchoredPosition.y, 1f, 199f);
            PlayerLoop.RunFor(1f);
            Assert.True(menu.IsShow && menu.CanvasGroup.blocksRaycasts && menu.LeftSlider.enabled);
            Assert.Equal((0f, 0f, 1f), (menu.LeftWindow.anchoredPosition.y, menu.RightWindow.anchoredPosition.y, menu.RightTexts[0].color.a));

            menu.OnClick("120 -80 colour");
            Assert.False(menu.IsShow || menu.CanvasGroup.blocksRaycasts || menu.RightSlider.enabled);
            PlayerLoop.RunFor(1.2f);
            Assert.Equal((200f, 0f), (menu.RightWindow.anchoredPosition.y, menu.LeftImages[0].color.a));

            // Another state shows the menu again wherever it is.
            menu.OnClick("0 0 size");
            Assert.True(menu.IsShow);
        }
    }
}
