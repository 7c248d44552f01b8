// CollapseItem with CollapsedItemAddition: items below a root open and close as an accordion, moving the
// items docked after them, with their events and their collapse views' masks.
using System.Collections.Generic;
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class CollapseItemTests
    {
        /// <summary>
        /// The item's own rect is its base position, its icon is 40 high, and its masked collapse
        /// view starts at height 0. Its start and end events add "start"/"end" plus its name to the
        /// shared log.
        /// </summary>
        static CollapseItem Item(string name, Transform parent, float size, List<string> log)
        {
            var item = UIScene.Rect(name, parent, 200, 0).gameObject.AddComponent<CollapseItem>();
            item.Type = CollapseItem.CollapseType.Vertical;
            item.BasePosition = (RectTransform)item.transform;
            item.CollapseViewOriginalSize = size;
            item.IconView = UIScene.Add<Image>("Icon", item.transform, 200, 40);
            item.CollapseView = UIScene.Add<Mask>("View", item.transform, 200, 0).GetComponent<Image>();
            item.OnStartOfAnimation.AddPersistentListener(() => log.Add("start " + name));
            item.OnEndOfAnimation.AddPersistentListener(() => log.Add("end " + name));
            return item;
        }

        [Fact]
        public void OpeningOneItemClosesTheOtherAndRedocks()
        {
            var drag = UIScene.Begin();
            var log = new List<string>();
            // Root is the size-0 head of a chain: a docks at root's bottom and moves b, and b
            // docks at a's bottom. Each of a and b lists the other in CollapsedWhenOpen, so
            // opening one closes the other.
            var root = Item("Root", drag.transform, 0, log);
            var a = Item("A", drag.transform, 100, log);
            var b = Item("B", drag.transform, 100, log);
            (root.DockItem, root.DockTypeValue, root.EffectItem) = (root, CollapseItem.DockType.None, a);
            (a.DockItem, a.DockTypeValue, a.EffectItem, a.RootItem, a.CollapsedWhenOpen) = (root, CollapseItem.DockType.Bottom, b, root, new[] { b });
            (b.DockItem, b.DockTypeValue, b.RootItem, b.CollapsedWhenOpen) = (a, CollapseItem.DockType.Bottom, root, new[] { a });
            var mask = b.gameObject.AddComponent<CollapsedItemAddition>();
            mask.Target = b;
            b.OnStartOfAnimation.AddPersistentListener(mask.StartMaskEffect);
            b.OnEndOfAnimation.AddPersistentListener(mask.EndMaskEffect);
            UIScene.Wake(drag);
            // Worked numbers: with both closed, a sits below root's 40-high icon at -40, and b
            // sits below a's icon at -80.
            Assert.Equal((-40f, -80f), (a.BasePosition.anchoredPosition.y, b.BasePosition.anchoredPosition.y));

            a.SwitchCollapse();
            Assert.True(a.IsAnimating);
            // Collapsed is set while a is still animating; the later assertion shows that this
            // does not reverse the opening.
            a.Collapsed = true;
            PlayerLoop.RunFor(0.3f);
            Assert.False(a.Collapsed);
            // Open, a's view is 100, so its Size is 40 + 100 = 140, and b is pushed to -40 − 140 =
            // -180.
            Assert.Equal((100f, 140f), (a.CollapseView.rectTransform.sizeDelta.y, a.Size));
            Assert.Equal(-180f, b.BasePosition.anchoredPosition.y);

            // Opening b closes a, because of CollapsedWhenOpen. a's view goes back to 0, b's view
            // becomes 100, and b returns to -40 − 40 = -80.
            b.Collapsed = false;
            PlayerLoop.RunFor(0.3f);
            Assert.True(a.Collapsed);
            Assert.Equal((0f, 100f), (a.CollapseView.rectTransform.sizeDelta.y, b.CollapseView.rectTransform.sizeDelta.y));
            Assert.Equal(-80f, b.BasePosition.anchoredPosition.y);
            Assert.Equal(new[] { "start A", "end A", "end B", "start B", "end B", "end A" }, log);
            // The mask addition on b keeps its Mask enabled while b is open.
            Assert.True(b.CollapseView.GetComponent<Mask>().enabled);

            b.SwitchCollapse();
            PlayerLoop.RunFor(0.3f);
            // Once b is closed, its view object is expected to be inactive and its Mask disabled.
            Assert.False(b.CollapseView.gameObject.activeSelf);
            Assert.False(b.CollapseView.GetComponent<Mask>().enabled);
        }
    }
}
