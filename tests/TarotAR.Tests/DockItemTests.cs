// Docking: a dragged DockItem (3D, through MouseEventSystem) or UIDockItem (UI, through UIDrag) docks on
// release into the in-range DockSpace of highest priority, moves out the item already there, and plays
// its reaction for each event; DockEffect docks a MouseEventObjectEffect's object the older way.
using BelteMex.Operation;
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static BelteMex.Operation.DockItemBase;

namespace TarotAR.Tests
{
    public class DockItemTests : ScreenScene
    {
        /// <summary>
        /// The 0.3 s run after release lets the release animations finish before the checks,
        /// including the 0.2 s one set in DockPiece.
        /// </summary>
        static void DragAndDrop(Vector2 from, Vector2 to)
        {
            UIPointer.Down(from);
            PlayerLoop.Step();
            UIPointer.Move(to);
            PlayerLoop.Step();
            UIPointer.Up(to);
            PlayerLoop.RunFor(0.3f);
        }

        /// <summary>
        /// Each space accepts drops within 1 world unit of its position.
        /// </summary>
        static DockSpace Space(string name, Vector3 at, int priority)
        {
            var space = new GameObject(name).AddComponent<DockSpace>();
            space.transform.position = at;
            space.DockPriority = priority;
            space.DockRange = 1f;
            return space;
        }

        /// <summary>A DockEffect cube under parent that goes back to its last space when dropped in none.</summary>
        static DockEffect DockPiece(MouseEventSystem system, string name, Vector3 at, DockSpace[] targets, Transform parent = null)
        {
            // Listener order is call order: on press the drag effect starts before the dock
            // reacts, and on release the dock acts before the effect's drag-up.
            return MouseEventSystemTests.Cube(name, at, MouseEventObject.MouseEventType.Drag, go =>
            {
                go.transform.parent = parent;
                var effect = go.AddComponent<MouseEventObjectEffect>();
                effect.DragSystem = system;
                effect.IsClone = true;
                effect.OnMouseUpAnimationTime = 0.2f;
                var dock = go.AddComponent<DockEffect>();
                dock.DragEffect = effect;
                dock.DockTargets = targets;
                dock.BackToLastDock = true;
                var obj = go.GetComponent<MouseEventObject>();
                obj.OnMouseDown.AddPersistentListener(effect.OnDragDown);
                obj.OnMouseDown.AddPersistentListener(dock.OnMouseDownModify);
                obj.OnMouseUp.AddPersistentListener(dock.OnMouseUpModify);
                obj.OnMouseUp.AddPersistentListener(effect.OnDragUp);
            }).GetComponent<DockEffect>();
        }

        [Fact]
        public void DroppedItemDocksIntoTheBestSpaceAndMovesOutTheOneThere()
        {
            var camera = MouseEventSystemTests.MainCamera();
            new GameObject("system").AddComponent<MouseEventSystem>();
            // Worked numbers: the drop point (3,0.2) is 0.2 from low and 0.3 from best. Both are
            // in range, and best wins on priority 1 although it is farther.
            var low = Space("low", new Vector3(3, 0, 0), 0);
            var best = Space("best", new Vector3(3, 0.5f, 0), 1);
            var hint = new GameObject("hint");
            best.Hint = hint;
            hint.SetActive(false);
            DockItem Item(string name, Vector3 at) => MouseEventSystemTests.Cube(name, at, MouseEventObject.MouseEventType.Drag, go =>
            {
                var item = go.AddComponent<DockItem>();
                item.DockTargets = new DockSpaceBase[] { low, best };
                // best stays enabled after a dock, so the second item can also drop into it.
                item.SpaceDisableOnEnter = false;
                // The second reaction, filled as the serializer fills it, is set up for being moved out.
                item.Actions[1].Event = EventType.KickedOut;
                item.Actions[1].Animation = AnimationType.Scale;
                // The kicked-out item is expected to scale away and then be destroyed.
                item.Actions[1].Final = FinalType.Destroy;
                go.GetComponent<MouseEventObject>().OnMouseDown.AddPersistentListener(item.OnMouseDownEvent);
                go.GetComponent<MouseEventObject>().OnMouseUp.AddPersistentListener(item.OnMouseUpEvent);
            }).GetComponent<DockItem>();
            var first = Item("first", new Vector3(-2, 0, 0));
            var second = Item("second", new Vector3(0, -2, 0));
            // The press starts on first, whose hint is expected to show at once.
            Vector2 target = camera.WorldToScreenPoint(new Vector3(3, 0.2f, 0));

            UIPointer.Down(camera.WorldToScreenPoint(first.transform.position));
            PlayerLoop.Step();
            Assert.True(hint.activeSelf);
            UIPointer.Move(target);
            PlayerLoop.Step();
            UIPointer.Up(target);
            PlayerLoop.RunFor(0.3f);
            // On release, the hint goes off and first becomes a child of best, placed on its
            // position.
            Assert.False(hint.activeSelf);
            Assert.Same(best.transform, first.transform.parent);
            Assert.Same(first, best.DockedItem);
            Assert.Equal(best.transform.position, first.transform.position);

            // second dropped on the same point replaces first in best; the drag's 0.3 s lets
            // first's reaction finish.
            DragAndDrop(camera.WorldToScreenPoint(second.transform.position), target);
            Assert.Same(second, best.DockedItem);
            // UnityEngine.Object's == reports a destroyed object as null. Assert.Null would still
            // see the live C# reference.
            Assert.True(first == null);
        }

        [Fact]
        public void UIItemDocksIntoTheSpaceUnderIt()
        {
            var camera = MouseEventSystemTests.MainCamera();
            var root = new GameObject("canvas", typeof(RectTransform));
            // The canvas is built inactive, so UIDrag and the dock parts start up only when it is
            // switched on, with everything in place.
            root.SetActive(false);
            root.AddComponent<Canvas>();
            root.AddComponent<CanvasScaler>();
            root.AddComponent<GraphicRaycaster>();
            root.AddComponent<UIDrag>().CurrentCamera = camera;
            var slot = new GameObject("slot", typeof(RectTransform));
            slot.transform.SetParent(root.transform, false);
            ((RectTransform)slot.transform).anchoredPosition = new Vector2(200, 0);
            // The slot is found through its 100×100 BoxCollider2D; it has no graphic.
            slot.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
            var space = slot.AddComponent<UIDockSpace>();
            var piece = new GameObject("piece", typeof(RectTransform));
            piece.transform.SetParent(root.transform, false);
            ((RectTransform)piece.transform).anchoredPosition = new Vector2(-200, 0);
            ((RectTransform)piece.transform).sizeDelta = new Vector2(100, 100);
            piece.AddComponent<Image>();
            var element = piece.AddComponent<UIDragElement>();
            var item = piece.AddComponent<UIDockItem>();
            item.DockTargets = new DockSpaceBase[] { space };
            // The drag element's events are relayed to the dock item, and their argument is
            // ignored.
            element.MouseDownEvent.AddPersistentListener(p => item.OnMouseDownEvent());
            element.MouseUpEvent.AddPersistentListener(p => item.OnMouseUpEvent());
            root.SetActive(true);

            // Worked numbers: the later position (600,300) for anchored x 200 shows that the
            // canvas centre is at (400,300). So the press at (200,300) hits the piece, and the
            // drop at (590,310) lies within the slot's 50 half-size.
            DragAndDrop(new Vector2(200, 300), new Vector2(590, 310));
            Assert.Same(slot.transform, piece.transform.parent);
            Assert.Same(item, space.DockedItem);
            Assert.Equal(Vector3.zero, piece.transform.localPosition);

            // (300,100) is outside the slot's collider, so the piece undocks and goes back under
            // the canvas root.
            DragAndDrop(new Vector2(600, 300), new Vector2(300, 100));
            Assert.Null(space.DockedItem);
            Assert.Same(root.transform, piece.transform.parent);
            // The piece is expected to stay at the slot's spot, (600,300), not to move to the drop
            // point.
            Assert.Equal(new Vector3(600, 300, 0), piece.transform.position);
        }

        [Fact]
        public void DockEffectSmoothlyDocksTheDraggedObject()
        {
            var camera = MouseEventSystemTests.MainCamera();
            var system = new GameObject("system").AddComponent<MouseEventSystem>();
            var space = Space("space", new Vector3(3, 0, 0), 0);
            int docked = 0;
            var piece = MouseEventSystemTests.Cube("piece", Vector3.zero, MouseEventObject.MouseEventType.Drag, go =>
            {
                var effect = go.AddComponent<MouseEventObjectEffect>();
                effect.DragSystem = system;
                effect.IsClone = true;
                var dock = go.AddComponent<DockEffect>();
                dock.DragEffect = effect;
                dock.DockTargets = new[] { space };
                dock.SmoothDock = true;
                dock.OnDocking.AddPersistentListener(() => docked++);
                var obj = go.GetComponent<MouseEventObject>();
                obj.OnMouseDown.AddPersistentListener(effect.OnDragDown);
                obj.OnMouseDown.AddPersistentListener(dock.OnMouseDownModify);
                obj.OnMouseUp.AddPersistentListener(dock.OnMouseUpModify);
                obj.OnMouseUp.AddPersistentListener(effect.OnDragUp);
            });

            // The press at (400,300) hits the piece at the origin. The drop at (2.6,0.3) is √(0.16
            // + 0.09) = 0.5 from the space, inside its range of 1.
            DragAndDrop(new Vector2(400, 300), camera.WorldToScreenPoint(new Vector3(2.6f, 0.3f, 0)));
            Assert.Equal(1, docked);
            Assert.Same(space.transform, piece.transform.parent);
            Assert.Equal(space.transform.position, piece.transform.position);
            // The space is expected to be disabled once occupied, and the piece's collider to be
            // enabled again after the drag.
            Assert.False(space.enabled);
            Assert.True(piece.GetComponent<Collider>().enabled);
        }

        [Fact]
        public void DockEffectGoesBackToTheSpaceItLeftWithItsHintOffAndWinsTies()
        {
            var camera = MouseEventSystemTests.MainCamera();
            var system = new GameObject("system").AddComponent<MouseEventSystem>();
            var left = Space("left", new Vector3(-3, 2, 0), 0);
            var hint = new GameObject("hint");
            left.Hint = hint;
            hint.SetActive(false);
            var near = Space("near", new Vector3(2.5f, 2, 0), 0);
            var far = Space("far", new Vector3(3.5f, 2, 0), 0);
            // The target order puts near before left, but left, the first space docked, is what
            // the later checks depend on.
            var piece = DockPiece(system, "piece", new Vector3(0, -2, 0), new[] { near, left, far });
            Vector2 Screen(Vector3 p) => camera.WorldToScreenPoint(p);

            DragAndDrop(Screen(piece.transform.position), Screen(left.transform.position));
            Assert.Same(piece, left.DockedObject);
            // Dropped in no space, it goes back, and the hint shown on the press goes off.
            UIPointer.Down(Screen(piece.transform.position));
            PlayerLoop.Step();
            Assert.True(hint.activeSelf);
            // The origin is √(9 + 4) ≈ 3.6 from left and farther from the others, outside every
            // range, so the piece goes back to left and the hint goes off.
            DragAndDrop(Screen(piece.transform.position), Screen(Vector3.zero));
            Assert.Same(piece, left.DockedObject);
            Assert.False(hint.activeSelf);

            // Without the range check the space left wins over in-range spaces of its priority.
            piece.SetCheckDockedRange(false);
            DragAndDrop(Screen(piece.transform.position), Screen(new Vector3(3, 2, 0)));
            Assert.Same(left, piece.CurrentDockSpace);
            Assert.Null(far.DockedObject);
        }

        [Fact]
        public void DockEffectKickedOutGoesToItsOwnParentAndHasNoSpaceToGoBackTo()
        {
            var camera = MouseEventSystemTests.MainCamera();
            var system = new GameObject("system").AddComponent<MouseEventSystem>();
            var one = Space("one", new Vector3(-3, 2, 0), 0);
            var two = Space("two", new Vector3(3, 2, 0), 0);
            var targets = new[] { one, two };
            DockEffect Piece(string name, float x)
            {
                // Each piece has its own shelf parent; a kicked-out piece is expected to return
                // under that parent.
                var piece = DockPiece(system, name, new Vector3(x, -2, 0), targets, new GameObject(name + " shelf").transform);
                piece.ChangeSpaceEnabled = false;
                return piece;
            }
            var a = Piece("a", -3);
            var b = Piece("b", 0);
            var c = Piece("c", 3);
            // The listener moves a back to its start after it is kicked out, so the next drag can
            // press on it there.
            a.OnKickedOut.AddPersistentListener(() => a.transform.position = new Vector3(-3, -2, 0));
            Vector2 Screen(Vector3 p) => camera.WorldToScreenPoint(p);

            DragAndDrop(Screen(a.transform.position), Screen(one.transform.position));
            DragAndDrop(Screen(a.transform.position), Screen(two.transform.position));
            DragAndDrop(Screen(b.transform.position), Screen(one.transform.position));
            DragAndDrop(Screen(c.transform.position), Screen(two.transform.position));
            // a moved from one into two, b took one, and c dropped into two kicked a out. So a has
            // no space and is back on its shelf.
            Assert.Same(c, two.DockedObject);
            Assert.Null(a.CurrentDockSpace);
            Assert.Equal("a shelf", a.transform.parent.name);

            // Dropped in no space after being kicked out, a has no space to go back to. It should
            // end at its own start position, and b should stay in one.
            DragAndDrop(Screen(a.transform.position), Screen(Vector3.zero));
            Assert.Null(a.CurrentDockSpace);
            Assert.Same(b, one.DockedObject);
            Assert.Equal(new Vector3(-3, -2, 0), a.transform.position);
        }
    }
}
