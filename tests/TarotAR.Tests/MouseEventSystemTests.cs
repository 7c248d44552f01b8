// MouseEventSystem: a press picks the 3D object under the mouse through the main camera, dragging moves
// it (on a plane, a sphere, a circle or a collider surface), and MouseEventObjectEffect clones it on the
// press and plays its release animation.
using System;
using BelteMex.Operation;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace TarotAR.Tests
{
    public class MouseEventSystemTests : ScreenScene
    {
        /// <summary>A 60-degree main camera at z -10 looking along +z, so the screen centre (400, 300) sees the origin.</summary>
        internal static Camera MainCamera()
        {
            // The MainCamera tag lets Camera.main find this camera. With no rotation, it looks
            // along +z.
            var go = new GameObject("Main Camera") { tag = "MainCamera" };
            go.transform.position = new Vector3(0, 0, -10);
            return go.AddComponent<Camera>();
        }

        /// <summary>A unit cube with a MouseEventObject, set up on an inactive object as the scene holds it, then woken.</summary>
        internal static MouseEventObject Cube(string name, Vector3 at, MouseEventObject.MouseEventType type, Action<GameObject> more = null)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = at;
            go.AddComponent<BoxCollider>();
            var obj = go.AddComponent<MouseEventObject>();
            obj.EventType = type;
            // The callback runs while the object is inactive, so extra components and listeners
            // are in place before any startup code runs on activation.
            more?.Invoke(go);
            go.SetActive(true);
            return obj;
        }

        /// <summary>
        /// Presses, steps one frame, moves, and steps again, without releasing. Callers end the
        /// drag themselves with UIPointer.Up and a step.
        /// </summary>
        static void Drag(Vector2 from, Vector2 to)
        {
            UIPointer.Down(from);
            PlayerLoop.Step();
            UIPointer.Move(to);
            PlayerLoop.Step();
        }

        [Fact]
        public void PressClonesTheObjectDragMovesTheCloneAndReleaseTakesItBackAndDestroysIt()
        {
            MainCamera();
            var system = new GameObject("system").AddComponent<MouseEventSystem>();
            int downs = 0, destroyed = 0;
            GameObject cloned = null;
            system.OnMouseDown.AddPersistentListener(() => downs++);
            var card = Cube("card", Vector3.zero, MouseEventObject.MouseEventType.Drag, go =>
            {
                var effect = go.AddComponent<MouseEventObjectEffect>();
                effect.DragSystem = system;
                effect.OnMouseUpAnimation = MouseEventObjectEffect.OnMouseUpAnimationStyle.Back;
                effect.OnMouseUpAnimationTime = 0.2f;
                effect.OnDestroy.AddPersistentListener(() => destroyed++);
                // Records the clone passed to OnCloneObject, to compare it with the object found
                // by name.
                effect.OnCloneObject.AddPersistentListener((source, copy) => cloned = copy);
                var obj = go.GetComponent<MouseEventObject>();
                obj.OnMouseDown.AddPersistentListener(effect.OnDragDown);
                obj.OnMouseUp.AddPersistentListener(effect.OnDragUp);
            });

            // Starts at the screen centre, which sees the cube at the origin, and moves 100 px to
            // the right.
            Drag(new Vector2(400, 300), new Vector2(500, 300));
            // Unity appends "(Clone)" to the name of an instantiated copy.
            var clone = GameObject.Find("card(Clone)");
            Assert.Equal(1, downs);
            Assert.Same(clone, cloned);
            // The original stays at the origin; only the clone moves.
            Assert.Equal(Vector3.zero, card.transform.position);
            // The ray through x = 500 meets the plane of the hit point (z -0.5) at x = 9.5 * tan 30 * 4/3 / 4.
            Assert.Equal(1.828f, clone.transform.position.x, 2);
            // The clone's centre stays at z 0 even though it was moved on the hit point's plane at
            // z -0.5.
            Assert.Equal(0f, clone.transform.position.z, 4);

            // Releasing disables the clone's collider on the first step. RunFor(0.3f) covers the
            // 0.2 s Back animation, after which the clone is gone, OnDestroy has fired once and
            // the original card remains.
            UIPointer.Up();
            PlayerLoop.Step();
            Assert.False(clone.GetComponent<Collider>().enabled);
            PlayerLoop.RunFor(0.3f);
            // Uses == null, which Unity's equality makes true for a destroyed object. Assert.Null
            // would check only the C# reference.
            Assert.True(clone == null);
            Assert.Equal(1, destroyed);
            Assert.True(card != null);
            Assert.Null(system.ObjectOnHandle);
        }

        [Theory]
        [InlineData(MouseEventObject.MouseEventType.RotateAxis)]
        [InlineData(MouseEventObject.MouseEventType.RotateShpere)]
        public void RotatingKeepsTheObjectAtItsDistanceFromTheTarget(MouseEventObject.MouseEventType type)
        {
            var camera = MainCamera();
            new GameObject("system").AddComponent<MouseEventSystem>();
            var pivot = new GameObject("pivot").transform;
            // The ball sits 2 units from the pivot at the origin, and the pivot is set as its
            // OperationTarget.
            var ball = Cube("ball", new Vector3(2, 0, 0), type, go => go.GetComponent<MouseEventObject>().OperationTarget = pivot);

            // Drags from the ball's screen point to (400, 420), which is up the screen. The ball
            // rises while staying 2 units from the pivot. For RotateAxis it also keeps z at 0, so
            // it turns in the xy plane.
            Drag(camera.WorldToScreenPoint(ball.transform.position), new Vector2(400, 420));
            Vector3 p = ball.transform.position;
            Assert.True(p.y > 0.5f);
            Assert.Equal(2f, Vector3.Distance(p, pivot.position), 3);
            if (type == MouseEventObject.MouseEventType.RotateAxis) Assert.Equal(0f, p.z, 4);
            // Releases and steps so the drag ends inside this test.
            UIPointer.Up();
            PlayerLoop.Step();
        }

        [Fact]
        public void DraggingOnAColliderPutsTheObjectOnItsSurface()
        {
            var camera = MainCamera();
            new GameObject("system").AddComponent<MouseEventSystem>();
            var wall = new GameObject("wall");
            wall.transform.position = new Vector3(0, 0, 5);
            // The wall is a 20 × 20 × 1 box centred at z 5, so its front face is at z 4.5.
            wall.AddComponent<BoxCollider>().size = new Vector3(20, 20, 1);
            var piece = Cube("piece", new Vector3(0, -2, 0), MouseEventObject.MouseEventType.DragOnCollider,
                go => go.GetComponent<MouseEventObject>().DragSurface = wall.GetComponent<Collider>());

            // The ray through the screen centre runs along +z and meets the wall's front face at z
            // 4.5, and the piece is placed there.
            Drag(camera.WorldToScreenPoint(piece.transform.position), new Vector2(400, 300));
            Assert.Equal(4.5f, piece.transform.position.z, 3);
            UIPointer.Up();
            PlayerLoop.Step();
        }
    }
}
