// UIDrag with UIDragObject, UIDragElement, UIParentItem and UILayer: a press picks the top object by layer
// depth, dragging moves it or a clone, the methods bound by name are called, and the release ends as set.
using System.Collections.Generic;
using BelteMex;
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// Target of the methods that UIDrag and each UIDragObject call by name; every call is recorded
    /// in Log so tests can check the order.
    /// </summary>
    public class DropRules : MonoBehaviour
    {
        public UIDrag.DestroyAnimationStyle Style;
        public readonly List<string> Log = new List<string>();
        /// <summary>
        /// Logs the pointer position rounded to whole units, hands back the style the test set with
        /// a 0.2 s time, and returns true, which accepts every drop.
        /// </summary>
        public bool Drop(GameObject obj, Vector2 at, out UIDrag.DestroyAnimationStyle style, out float time)
        {
            Log.Add("drop " + obj.name + " at " + System.Math.Round(at.x) + "," + System.Math.Round(at.y));
            style = Style;
            time = 0.2f;
            return true;
        }
        /// <summary>
        /// Rejects only an object named "Locked".
        /// </summary>
        public bool Filter(GameObject obj) { Log.Add("filter " + obj.name); return obj.name != "Locked"; }
        public void Modify(GameObject clone, GameObject orig) { Log.Add("modify " + orig.name); }
        /// <summary>
        /// Logged once however many frames the drag lasts, so the expected log does not depend on
        /// the step count.
        /// </summary>
        public void Moved(GameObject obj) { if (!Log.Contains("update")) Log.Add("update"); }
        public void Gone(UIDragObject item) { Log.Add("destroyed " + item.name); }
    }

    /// <summary>
    /// Records the press, move and release that UIDrag passes to a parent item; move is logged
    /// once.
    /// </summary>
    public class PressLog : UIParentItem
    {
        public readonly List<string> Log = new List<string>();
        public override bool OnUpdateMouseDown(UnityEngine.EventSystems.RaycastResult raycastInfo) { Log.Add("down"); return true; }
        public override void OnUpdateMouseMove() { if (!Log.Contains("move")) Log.Add("move"); }
        public override void OnUpdateMouseUp() { Log.Add("up"); }
    }

    public class UIDragTests
    {
        readonly UIDrag drag;
        readonly DropRules rules;

        /// <summary>
        /// Each test starts a new scene. The four MonoBehaviour and method-name pairs bind the
        /// drop, filter, modify and update hooks to DropRules.
        /// </summary>
        public UIDragTests()
        {
            drag = UIScene.Begin();
            rules = drag.gameObject.AddComponent<DropRules>();
            (drag.CurMonoBehaviour1, drag.DoDestroyObjectMethod) = (rules, "Drop");
            (drag.CurMonoBehaviour2, drag.ObjectFilterMethod) = (rules, "Filter");
            (drag.CurMonoBehaviour3, drag.ObjectModifierMethod) = (rules, "Modify");
            (drag.CurMonoBehaviour4, drag.ObjectUpdateMethod) = (rules, "Moved");
        }

        /// <summary>
        /// A 100 × 100 drag object centred at (x, 0) on the canvas, with a UILayer depth for
        /// picking and its destroy notice routed to DropRules.Gone.
        /// </summary>
        UIDragObject Item(string name, float depth, float x = 0, bool isClone = false)
        {
            var item = UIScene.Add<UIDragObject>(name, drag.transform, 100, 100, x, 0);
            item.IsClone = isClone;
            item.OnObjectDestroyInfo.TargetBehaviour = rules;
            item.OnObjectDestroyInfo.TargetMethod = "Gone";
            item.gameObject.AddComponent<UILayer>().Depth = depth;
            return item;
        }

        [Fact]
        public void PressPicksTheDeepestLayerAndDragsAClone()
        {
            // Both items lie under the press at (10, 0): High covers x -50..50, and Low, centred
            // at 20, covers -30..70.
            Item("High", 5);
            Item("Low", 2, 20);
            UIScene.Wake(drag);
            rules.Style = UIDrag.DestroyAnimationStyle.Back;

            UIScene.Drag(new Vector2(10, 0), new Vector2(110, 50));
            // High itself is not moved: a copy named "High(Clone)" is what follows the pointer.
            var clone = GameObject.Find("High(Clone)");
            Assert.True(clone != null, string.Join("|", rules.Log));
            Assert.Same(drag.transform, clone.transform.parent);
            // The grab offset is kept: the press was 10 right of High's centre, so a release at
            // (110, 50) leaves the clone at (100, 50).
            Assert.Equal(new Vector2(100, 50), ((RectTransform)clone.transform).anchoredPosition);
            // Filter is asked about both hits, Low first; High, at depth 5 over Low's 2, is the
            // one modified, moved and dropped.
            Assert.Equal(new[] { "filter Low", "filter High", "modify High", "update", "drop High(Clone) at 110,50" }, rules.Log);

            // Back: the clone slides home, then goes.
            PlayerLoop.RunFor(0.1f);
            // Halfway through the 0.2 s return, the clone is between its drop point and home.
            Assert.InRange(((RectTransform)clone.transform).anchoredPosition.x, 1f, 99f);
            // 0.3 s in all is past the 0.2 s the drop rule gave, so the clone is destroyed and
            // Gone is told.
            PlayerLoop.RunFor(0.2f);
            Assert.True(clone == null);
            Assert.Equal("destroyed High(Clone)", rules.Log[^1]);
        }

        [Fact]
        public void ReleaseEndsAsTheDropRuleSays()
        {
            // Home is at x -300, Faded at 0 and Shrunk at 300; Locked shares Faded's column but
            // sits at y 400, so a press at (0, 400) hits only Locked.
            var home = Item("Home", 1, -300, isClone: true);
            var faded = Item("Faded", 1, 0);
            // Instantiate copies this CanvasGroup into Faded's clone, and the AlphaColor ending
            // fades it.
            faded.gameObject.AddComponent<CanvasGroup>();
            Item("Shrunk", 1, 300);
            Item("Locked", 1, 0, isClone: true).transform.localPosition += new Vector3(0, 400, 0);
            UIScene.Wake(drag);

            // BackNotDestroy: Home returns to (-300, 0) and stays, still draggable.
            rules.Style = UIDrag.DestroyAnimationStyle.BackNotDestroy;
            UIScene.Drag(new Vector2(-300, 0), new Vector2(-300, 200));
            PlayerLoop.RunFor(0.3f);
            Assert.Equal(new Vector2(-300, 0), ((RectTransform)home.transform).anchoredPosition);
            Assert.True(home.Dragable);

            rules.Style = UIDrag.DestroyAnimationStyle.AlphaColor;
            UIScene.Drag(Vector2.zero, new Vector2(0, -200));
            // Found right after release, while the fade is still running.
            var fading = GameObject.Find("Faded(Clone)").GetComponent<CanvasGroup>();
            PlayerLoop.RunFor(0.1f);
            // 0.1 s into the 0.2 s fade, alpha lies strictly between 1 and 0.
            Assert.InRange(fading.alpha, 0.01f, 0.99f);

            rules.Style = UIDrag.DestroyAnimationStyle.Scale;
            UIScene.Drag(new Vector2(300, 0), new Vector2(300, -200));
            var shrinking = GameObject.Find("Shrunk(Clone)").transform;
            PlayerLoop.RunFor(0.1f);
            Assert.InRange(shrinking.localScale.x, 0.01f, 0.99f);
            // By now both clones are past their 0.2 s, so both are destroyed.
            PlayerLoop.RunFor(0.2f);
            Assert.True(fading == null && shrinking == null);

            rules.Style = UIDrag.DestroyAnimationStyle.None;
            rules.Log.Clear();
            UIScene.Drag(new Vector2(0, 400), new Vector2(0, 300));
            // Filter refuses Locked, so no modify, update or drop follows.
            Assert.Equal(new[] { "filter Locked" }, rules.Log);
        }

        [Fact]
        public void ElementsFollowThePointerWithTheirEvents()
        {
            // The element is 100 × 100 at the canvas centre; the parent item is at (0, 200) with a
            // UILayer child, Knob.
            var element = UIScene.Add<UIDragElement>("Element", drag.transform, 100, 100);
            var parent = UIScene.Rect("Parent", drag.transform, 100, 100, 0, 200).gameObject.AddComponent<PressLog>();
            UIScene.Add<UILayer>("Knob", parent.transform, 100, 100);
            // A second UIDrag, first in order, is switched off: the scene's own UIDrag still reads the pointer.
            var first = UIScene.Rect("First", drag.transform, 0, 0).gameObject.AddComponent<UIDrag>();
            (first.UIRoot, first.CustomSetting, first.ExcuteOrder) = (drag.gameObject, drag.CustomSetting, 5);
            var heard = new List<string>();
            // Each listener logs the Vector2 it receives in Vector2's default "(x.x, y.y)" text.
            element.MouseDownEvent.AddPersistentListener(p => heard.Add("down " + p));
            element.MouseMoveEvent.AddPersistentListener(p => heard.Add("move " + p));
            element.MouseUpEvent.AddPersistentListener(p => heard.Add("up " + p));
            UIScene.Wake(drag);
            // Switched off only after Wake, so its Awake has already run.
            first.gameObject.SetActive(false);

            // The two steps move the pointer to (30, 10) and then to (50, 10).
            UIScene.Drag(new Vector2(10, 10), new Vector2(50, 10), steps: 2);
            // The down event gets the press point, while moves and up get the element's position,
            // which follows the pointer's offset from the press: after the first step (30 - 10, 10
            // - 10) = (20, 0), at the end (40, 0).
            Assert.Equal(new Vector2(40, 0), element.rectTransform.anchoredPosition);
            // The release frame moves it once more before it lets go.
            Assert.Equal(new[] { "down (10.0, 10.0)", "move (20.0, 0.0)", "move (40.0, 0.0)", "move (40.0, 0.0)", "up (40.0, 0.0)" }, heard);

            // An event cleared while the element is held: the next press, on a parent item, is the parent's alone.
            UnityEngine.EventSystems.UIPointer.Down(UIScene.Screen(40, 0));
            // The press lands on the element at (40, 0) and is held across this frame.
            PlayerLoop.Step();
            // Cleared between the press frame and the release, while the element is held.
            drag.ClearEvent();
            UnityEngine.EventSystems.UIPointer.Up();
            PlayerLoop.Step();
            // (0, 200) is on Parent and outside the element, which now covers x -10..90 and y
            // -50..50.
            UIScene.Drag(new Vector2(0, 200), new Vector2(0, 250), steps: 1);
            // This press does not drag the element.
            Assert.Equal(new Vector2(40, 0), element.rectTransform.anchoredPosition);
            // PressLog logs move once, so this shows down, at least one move, and up all reached
            // the parent.
            Assert.Equal(new[] { "down", "move", "up" }, parent.Log);
        }
    }
}
