// Slider: a press on its track or a drag of its knob (through UIDrag and the knob's and track's UILayers)
// and its step calls set the value, the knob, the energy bar and the knob's colour, with its events.
using System.Collections.Generic;
using BelteMex;
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class SliderEvents : MonoBehaviour
    {
        public readonly List<string> Log = new List<string>();
        // A held press reports every frame; only changes are logged.
        public float Changed(float value, float old) { if (value != old) Log.Add(old + "->" + value); return value; }
        public void Down() { Log.Add("down"); }
        public void Up() { Log.Add("up"); }
    }

    public class SliderTests
    {
        [Fact]
        public void TrackPressKnobDragAndStepsSetTheValue()
        {
            var drag = UIScene.Begin();
            var events = drag.gameObject.AddComponent<SliderEvents>();
            var slider = UIScene.Rect("Slider", drag.transform, 400, 40, 0, 0).gameObject.AddComponent<BelteMex.UnityUI.Slider>();
            slider.UIDrag = drag;
            slider.Style = BelteMex.UnityUI.Slider.SliderStyle.Horizontal;
            slider.StartPosition = new Vector2(-200, 0);
            slider.EndPosition = new Vector2(200, 0);
            // ClickAmount is the amount PosClick and NegClick add or take, with the value kept
            // within 0 to 100.
            slider.ClickAmount = 30;
            slider.SliderCenter = UIScene.Add<UILayer>("Track", slider.transform, 400, 40).GetComponent<Image>();
            slider.SliderControl = UIScene.Add<UILayer>("Knob", slider.transform, 40, 40).GetComponent<Image>();
            // Depth 2 puts the knob above the track, so a press at the knob's place goes to the
            // knob and starts a drag.
            slider.SliderControl.GetComponent<UILayer>().Depth = 2;
            slider.SliderEnergy = UIScene.Add<Image>("Energy", slider.transform, 0, 20);
            // The energy bar is kept out of raycasts so presses fall through to the track and
            // knob.
            slider.SliderEnergy.raycastTarget = false;
            slider.OnChangeValueInfo = new DelegateInformation { TargetBehaviour = events, TargetMethod = "Changed" };
            slider.OnMouseDownInfo = new[] { new DelegateInformation { TargetBehaviour = events, TargetMethod = "Down" } };
            slider.OnMouseUpInfo = new[] { new DelegateInformation { TargetBehaviour = events, TargetMethod = "Up" } };
            UIScene.Wake(drag);
            Assert.Equal(new Vector2(-200, 0), slider.SliderControl.rectTransform.anchoredPosition);

            // A press at x 100 on the track from -200 to 200 gives (100 + 200) / 400 * 100 = 75,
            // and the knob jumps to the pressed point.
            UIPointerPress(new Vector2(100, 0));
            Assert.Equal(75f, slider.Value);
            Assert.Equal(new Vector2(100, 0), slider.SliderControl.rectTransform.anchoredPosition);
            // The knob's colour follows the press: held for 0.3 s it shows DownColor, and 0.3 s
            // after release it is white again.
            PlayerLoop.RunFor(0.3f);
            Assert.Equal(slider.DownColor, slider.SliderControl.color);
            UnityEngine.EventSystems.UIPointer.Up();
            PlayerLoop.RunFor(0.3f);
            Assert.Equal(Color.white, slider.SliderControl.color);

            // The drag takes the knob from 100 back to 0 over two steps, logging 62.5 and then 50.
            UIScene.Drag(new Vector2(100, 0), new Vector2(0, 30), steps: 2);
            Assert.Equal(50f, slider.Value);
            Assert.Equal(new Vector2(0, 0), slider.SliderControl.rectTransform.anchoredPosition);
            // The energy bar fills from the track start to the knob: at value 50 it is 200 wide
            // and centred at -100, between -200 and 0.
            Assert.Equal((200f, -100f), (slider.SliderEnergy.rectTransform.sizeDelta.x, slider.SliderEnergy.rectTransform.anchoredPosition.x));
            Assert.Equal(new[] { "down", "0->75", "up", "down", "75->62.5", "62.5->50", "up" }, events.Log);

            // From 50, two steps of 30 give 80 and then 100, since 110 is capped. NegClick then
            // gives 70, which puts the knob at -200 + 0.7 * 400 = 80.
            slider.PosClick();
            slider.PosClick();
            Assert.Equal(100f, slider.Value);
            slider.NegClick();
            Assert.Equal(70f, slider.Value);
            Assert.Equal(new Vector2(80, 0), slider.SliderControl.rectTransform.anchoredPosition);

            // Track ends moved in by 10 leave 380 of track, from -190 to 190, as the input reads it.
            (slider.MinDelta, slider.MaxDelta) = (new Vector2(10, 0), new Vector2(-10, 0));
            // At value 70 the bar on the 380 track is 0.7 * 380 = 266 wide, centred at -190 + 133
            // = -57.
            slider.UpdateEnergy();
            Assert.Equal((266f, -57f), (slider.SliderEnergy.rectTransform.sizeDelta.x, slider.SliderEnergy.rectTransform.anchoredPosition.x));
        }

        /// <summary>
        /// Presses at a UI position converted to a screen point by UIScene.Screen, then steps once
        /// so the press is handled.
        /// </summary>
        static void UIPointerPress(Vector2 at)
        {
            UnityEngine.EventSystems.UIPointer.Down(UIScene.Screen(at.x, at.y));
            PlayerLoop.Step();
        }
    }
}
