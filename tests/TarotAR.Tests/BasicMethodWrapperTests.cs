// BasicMethodWrapper relays the UI calls wired to it to its UnityEvents.
using System.Collections.Generic;
using BelteMex;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace TarotAR.Tests
{
    public class BasicMethodWrapperTests
    {
        [Fact]
        public void CallsReachTheirEvents()
        {
            PlayerLoop.Reset();
            var heard = new List<string>();
            var wrapper = new GameObject("wrapper").AddComponent<BasicMethodWrapper>();
            wrapper.Action_Down.AddPersistentListener(() => heard.Add("down"));
            wrapper.Action_Drag.AddPersistentListener(() => heard.Add("drag"));
            wrapper.Action_Up.AddPersistentListener(() => heard.Add("up"));
            // Actions holds two events, and only index 1 gets a listener.
            wrapper.Actions = new[] { new UnityEvent(), new UnityEvent() };
            wrapper.Actions[1].AddPersistentListener(() => heard.Add("1"));

            wrapper.OnDown();
            wrapper.OnDrag();
            wrapper.OnUp();
            wrapper.OnAction(1);
            // Index 5 is past the two Actions; the expected log shows it adds nothing and does not
            // throw. OnAction1 then reaches index 1 again, which gives the second "1".
            wrapper.OnAction(5);
            wrapper.OnAction1();
            Assert.Equal(new[] { "down", "drag", "up", "1", "1" }, heard);
        }
    }
}
