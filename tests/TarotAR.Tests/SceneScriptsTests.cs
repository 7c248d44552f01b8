// The scene scripts beside the library: PlayCtrl, ProgButton, SeldadorSpriteCtrl, SmoothLookAt,
// passiveScaleRotate and UISwitch.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class SceneScriptsTests
    {
        /// <summary>
        /// xUnit builds a new instance for every fact, so this constructor gives each test a reset
        /// player loop. Fixed steps of 1/60 s with real-time pacing off make Step and RunFor
        /// advance simulated time only, so the step counts below are exact.
        /// </summary>
        public SceneScriptsTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
        }

        [Fact]
        public void PlayCtrlClonesPassesOnControlDestroysItselfAndStopsItsAnimation()
        {
            var ctrl = new GameObject("ctrl");
            var prefab = GameObject.CreatePrefab("piece");
            prefab.AddComponent<PlayCtrl>();
            prefab.AddComponent<MeshRenderer>();
            prefab.transform.position = new Vector3(0, 5, 0);
            var anim = ClickScriptsTests.Actor("player", "Spin");
            var play = anim.gameObject.AddComponent<PlayCtrl>();
            play.Ctrl = ctrl;
            // The same prefab is both what CloneSelf copies and what CC passes control on to, so
            // every copy found later is a PlayCtrl with a MeshRenderer at (0, 5, 0).
            play.prefab = play.nextObj = prefab;
            play.parent = new GameObject("parent");

            // CloneSelf and CC are each expected to add one PlayCtrl object, so three are found
            // after the step, counting the original.
            play.CloneSelf();
            play.CC();
            ctrl.SetActive(false);
            PlayerLoop.Step();
            // The assertions take index 0 as the original and index 1 as the CloneSelf copy placed
            // under parent. Index 2 is the CC copy, which holds the same Ctrl after ctrl is
            // deactivated, has the prefab's position and has its renderer disabled.
            var clones = Object.FindObjectsOfType<PlayCtrl>();
            Assert.Equal(3, clones.Length);
            Assert.Equal(play.parent.transform, clones[1].transform.parent);
            Assert.Equal((ctrl, new Vector3(0, 5, 0), false), (clones[2].Ctrl, clones[2].transform.position, clones[2].GetComponent<MeshRenderer>().enabled));

            // The animation runs 0.3 s first so that StopAnim is seen to rewind it: afterwards it
            // is stopped, its time is back at 0 and its speed is 1.
            anim.Play("Spin");
            PlayerLoop.RunFor(0.3f);
            play.StopAnim();
            Assert.Equal((false, 0f, 1f), (anim.isPlaying, anim["Spin"].time, anim["Spin"].speed));
            // Only one of the three goes. The count is read after a step, when the destroyed copy
            // is expected to be gone.
            clones[1].DestroySelf();
            PlayerLoop.Step();
            Assert.Equal(2, Object.FindObjectsOfType<PlayCtrl>().Length);
        }

        [Fact]
        public void ProgButtonFindsItsFiveToolButtons()
        {
            var b = new GameObject("B");
            new GameObject("Other").transform.parent = b.transform;
            // The buttons are added in reverse order next to an unrelated child named Other. The
            // assertion therefore checks that btns holds only the five ToolButton children, sorted
            // 1 to 5, whatever the child order.
            for (int i = 5; i >= 1; i--) new GameObject("ToolButton" + i).transform.parent = b.transform;
            var prog = new GameObject("prog").AddComponent<ProgButton>();
            prog.B = b;
            // One step runs the component's start-up code, which fills btns from B.
            PlayerLoop.Step();
            Assert.Equal(new[] { "ToolButton1", "ToolButton2", "ToolButton3", "ToolButton4", "ToolButton5" }, System.Array.ConvertAll(prog.btns, g => g.name));
        }

        [Fact]
        public void SeldadorSpriteCtrlFlipsItsSpritesOnCallAndPulsesItsScale()
        {
            var sprites = new Sprite[3];
            for (int i = 0; i < 3; i++) sprites[i] = new Sprite { name = "s" + i };
            var go = new GameObject("hint");
            var r = go.AddComponent<SpriteRenderer>();
            var ctrl = go.AddComponent<SeldadorSpriteCtrl>();
            ctrl.spr = sprites;
            // With 0.5 s per sprite, 0.6 s is past the first change, so s1 shows. After StopAnim,
            // another 0.5 s leaves it on s1.
            ctrl.time = 0.5f;
            PlayerLoop.RunFor(0.6f);
            Assert.Equal("s1", r.sprite.name);
            ctrl.StopAnim();
            PlayerLoop.RunFor(0.5f);
            Assert.Equal("s1", r.sprite.name);
            // PlayAnim resumes from s1: one interval later s2 shows, and one more wraps round the
            // three sprites to s0.
            ctrl.PlayAnim();
            PlayerLoop.RunFor(0.5f);
            Assert.Equal("s2", r.sprite.name);
            PlayerLoop.RunFor(0.5f);
            Assert.Equal("s0", r.sprite.name);

            ctrl.CtrlType = SeldadorSpriteCtrlType.KSCT_SCALE;
            ctrl.cam = new GameObject("cam").AddComponent<Camera>();
            // ReSet after the switch to KSCT_SCALE starts the pulse from the camera-derived size.
            ctrl.ReSet();
            // From the camera's 30, less 0.5 up to 1 and back, once a second (out and back over time).
            for (int pulse = 0; pulse < 2; pulse++)
            {
                // min starts above and max below any expected size, so the first sample replaces
                // both. Sixty steps of 1/60 s span one full pulse. The minimum is rounded to one
                // decimal because the sampled steps need not land on the exact low point.
                float min = 99, max = 0;
                for (int i = 0; i < 60; i++) { PlayerLoop.Step(); min = System.Math.Min(min, go.transform.localScale.x); max = System.Math.Max(max, go.transform.localScale.x); }
                Assert.Equal((29f, 29.5f), ((float)System.Math.Round(min, 1), max));
            }
        }

        [Fact]
        public void SeldadorSpriteCtrlSizesOnlyTheFlaggedAxesByTheCamera()
        {
            var go = new GameObject("hint");
            go.AddComponent<SpriteRenderer>();
            var ctrl = go.AddComponent<SeldadorSpriteCtrl>();
            ctrl.spr = new[] { new Sprite { name = "s0" }, new Sprite { name = "s1" } };
            ctrl.cam = new GameObject("cam").AddComponent<Camera>();
            // With scaleZ off, x and y take the camera-derived 30 while z keeps its 1.
            ctrl.scaleZ = false;
            PlayerLoop.RunFor(0.1f);
            Assert.Equal(new Vector3(30, 30, 1), go.transform.localScale);
        }

        [Fact]
        public void SmoothLookAtTurnsTowardItsTargetOrPointsItsBackAtIt()
        {
            var target = new GameObject("target");
            target.transform.position = new Vector3(10, 0, 0);
            var look = new GameObject("looker").AddComponent<SmoothLookAt>();
            look.target = target.transform;
            // The default smoothing turns only part of the way in one step, so forward.x lands
            // between 0.05 and 0.3. Two seconds later it faces +x to within 0.0001.
            PlayerLoop.Step();
            Vector3 first = look.transform.rotation * Vector3.forward;
            Assert.InRange(first.x, 0.05f, 0.3f);
            PlayerLoop.RunFor(2f);
            Assert.InRange((look.transform.rotation * Vector3.forward).x, 0.9999f, 1f);

            // With smooth off the turn is immediate. The back, not the front, is checked against
            // the new target straight up at (0, 10, 0).
            look.smooth = false;
            target.transform.position = new Vector3(0, 10, 0);
            PlayerLoop.Step();
            Assert.InRange((look.transform.rotation * -Vector3.forward).y, 0.9999f, 1f);
        }

        [Fact]
        public void PassiveScaleRotateTurnsAgainstItsParent()
        {
            var parent = new GameObject("parent");
            var child = new GameObject("child").AddComponent<passiveScaleRotate>();
            child.transform.parent = parent.transform;
            // The parent is turned 90 about z. The child's world angle should come out at 270,
            // which is -90 on the 0 to 360 scale that eulerAngles reports, checked to two
            // decimals.
            parent.transform.rotation = Quaternion.Euler(0, 0, 90);
            PlayerLoop.Step();
            Assert.Equal(270f, child.transform.rotation.eulerAngles.z, 2);
        }

        [Fact]
        public void UISwitchCrossFadesToTheChosenPanelWithItsEventsAndResetsItsScrollbars()
        {
            var prefab = GameObject.CreatePrefab("switch");
            prefab.AddComponent<UISwitch>().UILists = new UISwitch.UIList[2];
            // The loop below writes into ui.UILists[i] without creating entries, so it relies on
            // the instance's two entries being objects after Instantiate.
            var ui = Object.Instantiate(prefab).GetComponent<UISwitch>();
            string events = "";
            for (int i = 0; i < 2; i++)
            {
                // A copy of i for the lambdas: capturing the for variable itself would make every
                // listener read its final value, 2.
                int n = i;
                var l = ui.UILists[i];
                l.CG = new GameObject("panel" + i).AddComponent<CanvasGroup>();
                // Panel 0 starts shown at alpha 1 and panel 1 hidden at alpha 0.
                l.CG.alpha = 1 - i;
                l.SB = new GameObject("bar" + i).AddComponent<Scrollbar>();
                l.StartEvent.AddListener(() => events += "start" + n);
                l.EndEvent.AddListener(() => events += "end" + n);
            }
            // UIChange fires the chosen panel's start event at once and stops the old panel taking
            // raycasts before any fade has run.
            ui.UIChange(1);
            Assert.Equal(("start1", false), (events, ui.UILists[0].CG.blocksRaycasts));
            PlayerLoop.RunFor(0.5f);
            Assert.InRange(ui.UILists[0].CG.alpha, 0f, 0.1f);
            // After 2 s in all, the fade is done. The end event has fired, the alphas are swapped,
            // panel 0's scrollbar is back at 1, and only panel 1 blocks raycasts.
            PlayerLoop.RunFor(1.5f);
            Assert.Equal(("start1end1", 0f, 1f, 1f), (events, ui.UILists[0].CG.alpha, ui.UILists[1].CG.alpha, ui.UILists[0].SB.value));
            Assert.Equal((false, true), (ui.UILists[0].CG.blocksRaycasts, ui.UILists[1].CG.blocksRaycasts));
        }
    }
}
