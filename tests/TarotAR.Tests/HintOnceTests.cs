// HintOnce shows its hint while its items are open, until it is cleared once and for all.
using BelteMex.UnityUI;
using DalroRo.Standard;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    public class HintOnceTests
    {
        [Fact]
        public void HintFollowsTheItemsUntilCleared()
        {
            var drag = UIScene.Begin();
            var once = drag.gameObject.AddComponent<HintOnce>();
            once.Hint = UIScene.Rect("Hint", drag.transform, 10, 10).gameObject;
            var item = UIScene.Rect("Item", drag.transform, 10, 10).gameObject.AddComponent<CollapseItem>();
            // The view starts at zero height, matching the collapsed state the item starts in.
            item.CollapseView = UIScene.Add<UnityEngine.UI.Image>("View", item.transform, 10, 0);
            item.IconView = UIScene.Add<UnityEngine.UI.Image>("Icon", item.transform, 10, 10);
            (item.BasePosition, item.DockItem, item.DockTypeValue) = ((RectTransform)item.transform, item, CollapseItem.DockType.None);
            once.Item = item;
            UIScene.Wake(drag);
            // The hint starts hidden after Wake.
            Assert.False(once.Hint.activeSelf);

            once.ShowHint();
            once.StartHint();
            // The item is still collapsed, so ShowHint and StartHint leave the hint hidden.
            Assert.False(once.Hint.activeSelf);
            item.SetCollapsed(false, 1);
            once.EndHint();
            // Once the item is opened, EndHint shows the hint.
            Assert.True(once.Hint.activeSelf);
            once.ClearHint();
            once.ShowHint();
            once.EndHint();
            // After ClearHint the same ShowHint and EndHint calls leave it hidden.
            Assert.False(once.Hint.activeSelf);
        }
    }
}
