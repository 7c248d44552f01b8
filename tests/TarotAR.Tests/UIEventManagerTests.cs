// UIEventManager calls the named method of the named task's component with the pushed arguments.
using System.Collections.Generic;
using DalroRo.Standard;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class TaskTarget : MonoBehaviour
    {
        public readonly List<string> Calls = new List<string>();
        public void Fade(Image image, float alpha, string why) { image.color = new Color(1, 1, 1, alpha); Calls.Add(why); }
    }

    public class UIEventManagerTests
    {
        [Fact]
        public void CallInvokesTheTaskMethodWithThePushedArguments()
        {
            PlayerLoop.Reset();
            var go = new GameObject("Events");
            go.SetActive(false);
            var events = go.AddComponent<UIEventManager>();
            var target = go.AddComponent<TaskTarget>();
            events.Tasks = new[] { new UIEventManager.UIEventTarget { Name = "2D", Target = target } };
            go.SetActive(true);
            var image = new GameObject("Image").AddComponent<Image>();

            events.SetTaskName("2D");
            events.SetTempGameObject(image.gameObject);
            events.PushComponent("Image");
            events.PushFloatParam(0.5f);
            events.PushStringParam("dim");
            events.Call("Fade");
            Assert.Equal((0.5f, "dim"), (image.color.a, target.Calls[0]));

            // An unknown task calls nothing, and the arguments are dropped all the same.
            events.SetTaskName("3D");
            events.PushStringParam("lost");
            events.Call("Fade");
            events.SetTaskName("2D");
            events.SetTempGameObject(image.gameObject);
            events.PushComponent("Image");
            events.PushFloatParam(1f);
            events.PushStringParam("lit");
            events.Call("Fade");
            Assert.Equal(new[] { "dim", "lit" }, target.Calls);

            // A call that throws drops its arguments too, so the next call gets only its own.
            events.PushStringParam("stale");
            Assert.ThrowsAny<System.Exception>(() => events.Call("Missing"));
            events.PushComponent("Image");
            events.PushFloatParam(0.5f);
            events.PushStringParam("dim again");
            events.Call("Fade");
            Assert.Equal("dim again", target.Calls[2]);
        }
    }
}
