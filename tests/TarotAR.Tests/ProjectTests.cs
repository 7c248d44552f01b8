// DalroRo's Project on UIDrag, with ObjectInfo, DockPanel, ObjectInfoMethodWrapper, DragEffectUtility and
// the SortingUILayer parts: the tutorial hand steps through its hints; a dragged card runs its checks and
// drag events, docks on an active panel (replacing the card there) or goes back; a free item snaps to
// the grid and comes to the top.
using System.Collections.Generic;
using BelteMex;
using BelteMex.UnityUI;
using DalroRo.Standard;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class ProjectTests
    {
        /// <summary>
        /// Each (target, method) pair becomes one DelegateInformation naming the component and the
        /// method to call.
        /// </summary>
        static DelegateInformation[] Bind(params (Component target, string method)[] calls)
        {
            var infos = new DelegateInformation[calls.Length];
            for (int i = 0; i < calls.Length; i++) infos[i] = new DelegateInformation { TargetBehaviour = calls[i].target, TargetMethod = calls[i].method };
            return infos;
        }

        [Fact]
        public void CardsDockOrGoBackAndTheHandStepsThroughItsHints()
        {
            var drag = UIScene.Begin();
            drag.ModifyCloneOnly = false;
            var project = drag.gameObject.AddComponent<Project>();
            (project.CustomSetting, project.UIRoot, project.UIDragSystem) = (drag.CustomSetting, drag.gameObject, drag);
            var hints = new GameObject[4];
            for (int i = 0; i < 4; i++) hints[i] = UIScene.Rect("Hand" + i, drag.transform, 10, 10).gameObject;
            (project.Hint_A, project.Hint_B, project.Hint_C, project.Hint_D, project.Hint) = (new[] { hints[0] }, new[] { hints[1] }, new[] { hints[2] }, new[] { hints[3] }, new GameObject[0]);
            // The UIDrag hook fields take method names by reflection; the four behaviours set next
            // all point at the project, which carries those methods.
            foreach (var (method, field) in new[] { ("DoDestroyObject", "DoDestroyObjectMethod"), ("ObjectFilter", "ObjectFilterMethod"), ("ObjectModifier", "ObjectModifierMethod"), ("ObjectUpdate", "ObjectUpdateMethod") })
                typeof(UIDrag).GetField(field).SetValue(drag, method);
            drag.CurMonoBehaviour1 = drag.CurMonoBehaviour2 = drag.CurMonoBehaviour3 = drag.CurMonoBehaviour4 = project;

            var dock = UIScene.Add<DockPanel>("Dock", drag.transform, 200, 200, 300, 0);
            (dock.IsActive, dock.UIRoot) = (true, drag.gameObject);
            // The dock is scaled by 1.5, so a card docked on it ends with a world scale of 1.5.
            dock.transform.localScale = new Vector3(1.5f, 1.5f, 1);
            project.DockPanels = new[] { dock };
            var heard = new List<string>();
            var wrapper = drag.gameObject.AddComponent<ObjectInfoMethodWrapper>();
            wrapper.Action_OnCheck.AddPersistentListener(() => heard.Add("check"));
            wrapper.Action_Down.AddPersistentListener(() => heard.Add("start"));
            // A drag can report many moves; "drag" is recorded only when the last entry is not
            // already "drag", so one drag adds it once.
            wrapper.Action_Drag.AddPersistentListener(() => { if (heard[^1] != "drag") heard.Add("drag"); });
            wrapper.Actiono_Up.AddPersistentListener(() => heard.Add("end"));
            var effects = drag.gameObject.AddComponent<DragEffectUtility>();
            var sorting = drag.gameObject.AddComponent<SortingUILayerManager>();

            var card = UIScene.Add<ObjectInfo>("Card", drag.transform, 100, 100, -300, 0);
            (card.IsClone, card.Area, card.DeleteAfterMouseUp) = (false, new[] { dock.gameObject }, true);
            card.OnCheckInfo = Bind((wrapper, "OnCheck"));
            card.OnDragStartInfo = Bind((wrapper, "OnDown"));
            card.OnDragInfo = Bind((wrapper, "OnDrag"));
            card.OnDragEndInfo = Bind((wrapper, "OnUp"));
            // The destroy hook calls MyOnDestroy on the card itself.
            card.OnObjectDestroyInfo = new DelegateInformation { TargetBehaviour = card, TargetMethod = "MyOnDestroy" };
            var free = UIScene.Add<ObjectInfo>("Free", drag.transform, 100, 100, 0, -400);
            (free.IsClone, free.DoBack, free.Area) = (true, false, new GameObject[0]);
            free.OnDragStartInfo = Bind((sorting, "SetUIToTop"));
            free.OnDragInfo = Bind((effects, "GridDock"));
            var layer = free.gameObject.AddComponent<SortingUILayerControl>();
            (layer.TopUI, layer.SliderUI) = (free.gameObject.AddComponent<UILayer>(), new UILayer[0]);
            // The free item's layer control is the only entry the sorting manager keeps.
            sorting.UILayerData = new[] { layer };
            UIScene.Wake(drag);

            // After waking only the first hint is shown; ShowHand(3) then ShowHand(2) leaves only
            // hints[1] on.
            Assert.Equal(new[] { true, false, false, false }, System.Array.ConvertAll(hints, h => h.activeSelf));
            project.ShowHand(3);
            project.ShowHand(2);
            Assert.Equal(new[] { false, true, false, false }, System.Array.ConvertAll(hints, h => h.activeSelf));

            // Dropping at (280, 20) lands inside the 200 x 200 dock centred at (300, 0): the
            // card's check and drag events fire in order, and the docked object is made a child of
            // the dock, centred, at scale 1.5.
            UIScene.Drag(new Vector2(-300, 0), new Vector2(280, 20));
            var first = dock.DockedObject;
            Assert.Equal(new[] { "check", "start", "drag", "end" }, heard);
            Assert.Same(dock.transform, first.transform.parent);
            Assert.Equal(Vector2.zero, (Vector2)first.transform.localPosition);
            Assert.Equal(1.5f, first.transform.lossyScale.x, 3);

            // A second drop on the dock replaces the first, and after one step the first object is
            // destroyed.
            UIScene.Drag(new Vector2(-300, 0), new Vector2(320, -20));
            PlayerLoop.Step();
            Assert.True(first == null);
            Assert.NotNull(dock.DockedObject);
            Assert.Same(dock.gameObject, dock.DockedObject.GetComponent<ObjectInfo>().DockedArea);

            // A drop at (-300, 400) is outside every area, so the clone goes back and is gone
            // after 0.7 s.
            UIScene.Drag(new Vector2(-300, 0), new Vector2(-300, 400));
            var going = GameObject.Find("UI/Card(Clone)");
            Assert.NotNull(going);
            PlayerLoop.RunFor(0.7f);
            Assert.True(going == null);

            // The free item dropped at (123, -153) snaps to (120, -150) and, through SetUIToTop,
            // becomes the last sibling with its layer depth matching.
            UIScene.Drag(new Vector2(0, -400), new Vector2(123, -153));
            Assert.Equal(new Vector2(120, -150), ((RectTransform)free.transform).anchoredPosition);
            Assert.Equal(free.transform.parent.childCount - 1, free.transform.GetSiblingIndex());
            Assert.Equal(free.transform.GetSiblingIndex(), layer.TopUI.Depth);

            // A locked item ignores the drag and keeps its position.
            free.IsLocked = true;
            UIScene.Drag(new Vector2(120, -150), new Vector2(0, -150));
            Assert.Equal(new Vector2(120, -150), ((RectTransform)free.transform).anchoredPosition);
        }
    }
}
