// MouseEventBlock switches the 3D drag input and the ActiveDeactiveOperation targets off while any of
// its switch buttons is on; ActiveDeactiveOperation counts its Deactive calls.
using BelteMex.Operation;
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static BelteMex.Operation.ActiveDeactiveOperation;

namespace TarotAR.Tests
{
    public class MouseEventBlockTests
    {
        readonly GameObject cube;
        readonly ActiveDeactiveOperation operation;

        /// <summary>
        /// xUnit creates a new instance for each test, so each test starts with a new cube and
        /// operation.
        /// </summary>
        public MouseEventBlockTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
            cube = new GameObject("cube");
            cube.AddComponent<MeshRenderer>();
            var part = new GameObject("part");
            part.transform.SetParent(cube.transform, false);
            part.AddComponent<BoxCollider>();
            // The child is inactive, so its BoxCollider is reachable only through
            // GetComponentsInChildren(true), which is the call On uses.
            part.SetActive(false);
            var go = new GameObject("operation");
            // The operation object stays inactive until Targets is set, so its startup sees both
            // targets.
            go.SetActive(false);
            operation = go.AddComponent<ActiveDeactiveOperation>();
            // Both targets point at the cube. The Renderer entry covers its MeshRenderer and the
            // Collider entry covers the child's BoxCollider, and On reads both.
            operation.Targets = new[]
            {
                new OperationTarget { Target = cube, Type = TargetType.Renderer },
                new OperationTarget { Target = cube, Type = TargetType.Collider },
            };
            go.SetActive(true);
        }

        /// <summary>
        /// True only while the renderer and the child collider are both enabled.
        /// </summary>
        bool On { get { return cube.GetComponent<Renderer>().enabled && cube.GetComponentsInChildren<Collider>(true)[0].enabled; } }

        [Fact]
        public void SwitchesBlockInputWhileAnyIsOn()
        {
            var system = new GameObject("system").AddComponent<MouseEventSystem>();
            var canvas = new GameObject("canvas", typeof(RectTransform), typeof(Canvas));
            var block = new GameObject("block").AddComponent<MouseEventBlock>();
            block.DragSystem = system;
            block.Objects = new[] { operation };
            // Each switch is built inactive and activated once its listeners are in. UnityEvent
            // calls listeners in the order they were added, so onClick toggles the ButtonSwitch
            // before block.OnSwitch reads the new state.
            GameObject Switch(string name, float x)
            {
                var go = new GameObject(name, typeof(RectTransform));
                go.transform.SetParent(canvas.transform, false);
                go.SetActive(false);
                ((RectTransform)go.transform).anchoredPosition = new Vector2(x, 0);
                go.AddComponent<Image>();
                var button = go.AddComponent<Button>();
                var sw = go.AddComponent<ButtonSwitch>();
                sw.Images = new Sprite[2];
                button.onClick.AddPersistentListener(sw.Switch);
                button.onClick.AddPersistentListener(block.OnSwitch);
                go.SetActive(true);
                return go;
            }
            // The switches sit at x -200 and x 200, so a tap on one never lands on the other.
            var a = Switch("a", -200);
            var b = Switch("b", 200);
            block.Buttons = new[] { a.GetComponent<ButtonSwitch>(), b.GetComponent<ButtonSwitch>() };
            PlayerLoop.Step();

            // Tapping a turns one switch on, which disables the system and the targets. Tapping b
            // and then a still leaves b on, so input stays blocked with DeactiveDepth at 1.
            // Tapping b again leaves no switch on and brings everything back.
            UIPointer.Tap(a);
            Assert.False(system.enabled);
            Assert.False(On);
            UIPointer.Tap(b);
            UIPointer.Tap(a);
            Assert.False(system.enabled);
            Assert.Equal(1, system.DeactiveDepth);
            UIPointer.Tap(b);
            Assert.True(system.enabled);
            Assert.True(On);
        }

        [Fact]
        public void ComponentsComeBackAfterAsManyActiveCallsAsDeactiveCalls()
        {
            // Two Deactive calls need two Active calls: after one Active the targets are still
            // off. The third Active leaves DeactiveDepth at 0 and does not push it below zero.
            operation.Deactive();
            operation.Deactive();
            operation.Active();
            Assert.False(On);
            operation.Active();
            Assert.True(On);
            operation.Active();
            Assert.Equal(0, operation.DeactiveDepth);
        }
    }
}
