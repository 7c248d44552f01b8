// The pointer relays (PointerEnterExitTrigger, PointerDownUpEventTrigger, PointerClickEventTrigger,
// DragEventTrigger, ScrollRectEventTrigger) pass the event system's pointer events to their UnityEvents.
using System.Collections.Generic;
using BelteMex.GUITool;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class PointerEventTriggerTests
    {
        [Fact]
        public void PointerEventsReachTheirTriggers()
        {
            // The loop is reset here because this class has no constructor doing it.
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
            var heard = new List<string>();
            var canvas = new GameObject("canvas", typeof(RectTransform), typeof(Canvas));
            var pad = new GameObject("pad", typeof(RectTransform));
            pad.transform.SetParent(canvas.transform, false);
            // The pad stays inactive while its triggers and listeners are added, then turns on
            // with them all in place.
            pad.SetActive(false);
            ((RectTransform)pad.transform).sizeDelta = new Vector2(200, 200);
            pad.AddComponent<Image>();
            // Each listener records its name, with "?" appended when the event data is not
            // PointerEventData, so the expected lists also check the data type.
            void Hear(EventTrigger.TriggerEvent e, string name) { e.AddPersistentListener(d => heard.Add(name + (d is PointerEventData ? "" : "?"))); }
            var enterExit = pad.AddComponent<PointerEnterExitTrigger>();
            Hear(enterExit.PointerEnter, "enter");
            Hear(enterExit.PointerExit, "exit");
            var downUp = pad.AddComponent<PointerDownUpEventTrigger>();
            Hear(downUp.PointerDown, "down");
            Hear(downUp.PointerUp, "up");
            Hear(pad.AddComponent<PointerClickEventTrigger>().PointerClick, "click");
            var drag = pad.AddComponent<DragEventTrigger>();
            Hear(drag.BeginDrag, "begin");
            Hear(drag.Drag, "drag");
            Hear(drag.EndDrag, "end");
            var scroll = pad.AddComponent<ScrollRectEventTrigger>();
            Hear(scroll.PointerEnter, "s-enter");
            Hear(scroll.PointerExit, "s-exit");
            Hear(scroll.PointerDown, "s-down");
            Hear(scroll.PointerUp, "s-up");
            Hear(scroll.PointerClick, "s-click");
            pad.SetActive(true);

            UIPointer.Tap(pad);
            // A tap goes enter, down, up, click, exit, and at each step the plain trigger hears it
            // before the ScrollRect trigger.
            Assert.Equal(new[] { "enter", "s-enter", "down", "s-down", "up", "s-up", "click", "s-click", "exit", "s-exit" }, heard);
            heard.Clear();
            // A drag of 50 upward in 2 moves; the first four entries come before the drag begins,
            // so the range from index 4 holds begin and the two drag calls.
            UIPointer.Drag(pad, new Vector2(0, 50), 2);
            Assert.Equal(new[] { "begin", "drag", "drag" }, heard.GetRange(4, 3));
            // "end" sits third from the end, with two later entries after it.
            Assert.Equal("end", heard[heard.Count - 3]);
        }
    }
}
