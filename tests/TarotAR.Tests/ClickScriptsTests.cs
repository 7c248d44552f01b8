// The click scripts beside the library: ClickPlaySimpleAnimation and its pair controller on the legacy
// Animation, ClickSwitch through its button, ClickReloadLevel, and the click bases under their overrides.
using System.Collections.Generic;
using System.Reflection;
using BelteMex.AssetBundleLib;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test and calls Dispose after it, so each test gets its
    /// own logs list and its own subscription.
    /// </summary>
    public class ClickScriptsTests : System.IDisposable
    {
        /// <summary>
        /// logs collects Debug output during one test; the last two tests check it for their
        /// scripts' messages.
        /// </summary>
        readonly List<string> logs = new List<string>();

        public ClickScriptsTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
            // OnLog is a static event, so the handler has to come off in Dispose; otherwise lists
            // from earlier tests would keep collecting.
            Debug.OnLog += logs.Add;
        }

        public void Dispose() { Debug.OnLog -= logs.Add; }

        /// <summary>An actor whose Animation holds one-second clips of these names, as the scene file holds them.</summary>
        internal static Animation Actor(string name, params string[] clips)
        {
            var go = new GameObject(name);
            // The object is inactive while the clips are put in place, so the Animation starts up
            // with its clip array and default clip already set.
            go.SetActive(false);
            var anim = go.AddComponent<Animation>();
            var list = new List<AnimationClip>();
            foreach (string c in clips) list.Add(new AnimationClip { name = c, length = 1f });
            // Reflection writes the clip array straight into the private m_Animations field, in
            // the same form in which serialised clips arrive.
            typeof(Animation).GetField("m_Animations", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(anim, list.ToArray());
            anim.clip = list[0];
            go.SetActive(true);
            return anim;
        }

        static ClickPlaySimpleAnimation Panel(string name)
        {
            var anim = Actor(name, name + "In", name + "Out");
            var panel = anim.gameObject.AddComponent<ClickPlaySimpleAnimation>();
            panel.actor = anim.gameObject;
            panel.anim = new[] { anim.clip, anim[name + "Out"].clip };
            // The In clip plays forward at speed 1, and the Out clip plays at -1, so it runs
            // backwards from its end.
            panel.Speed = new[] { 1f, -1f };
            return panel;
        }

        [Fact]
        public void ClickPlaySimpleAnimationPlaysItsClipsInTurnAndTheSecondBackwards()
        {
            var panel = Panel("Menu");
            var anim = panel.actor.GetComponent<Animation>();
            panel.ClickPlay();
            // The second click comes while MenuIn is still playing; the expected id of 1 shows
            // that a click during a play is ignored.
            panel.ClickPlay();
            Assert.Equal((1, true, true), (panel.id, anim["MenuIn"].enabled, anim.isPlaying));

            PlayerLoop.RunFor(1.1f);
            Assert.False(anim.isPlaying);
            panel.ClickPlay();
            PlayerLoop.RunFor(0.25f);
            Assert.Equal((2, true), (panel.id, anim["MenuOut"].enabled));
            // Played at speed -1, MenuOut starts from its one-second end, so after 0.25 s its time
            // is about 1 − 0.25 = 0.75.
            Assert.InRange(anim["MenuOut"].time, 0.7f, 0.8f);

            PlayerLoop.RunFor(1f);
            // After both clips have run, id goes round from 2 back to 1, and MenuIn plays again.
            panel.ClickPlay();
            Assert.Equal((1, true), (panel.id, anim["MenuIn"].enabled));
        }

        [Fact]
        public void ClickPlaySimpleCtrlClosesTheOtherPanelBeforeItsOwnPlays()
        {
            var ctrl = new GameObject("ctrl").AddComponent<ClickPlaySimpleCtrl>();
            ctrl.Top = Panel("Top");
            ctrl.Down = Panel("Down");
            ctrl.slidetype = SlideType.SlideTop;
            ctrl.ClickPlay();
            PlayerLoop.RunFor(1.1f);

            ctrl.slidetype = SlideType.SlideDown;
            ctrl.ClickPlay();
            // The expected ids are Down at 2, playing DownOut, and Top back at 1 with TopIn
            // enabled.
            Assert.Equal((2, 1), (ctrl.Down.id, ctrl.Top.id));
            Assert.True(ctrl.Down.actor.GetComponent<Animation>()["DownOut"].enabled);
            Assert.True(ctrl.Top.actor.GetComponent<Animation>()["TopIn"].enabled);
        }

        [Fact]
        public void ClickSwitchBtnShowsTheNextItemAndWraps()
        {
            // Only a starts active, which matches ClickSwitch starting at id 0.
            var items = new[] { new GameObject("a"), new GameObject("b"), new GameObject("c") };
            items[1].SetActive(false);
            items[2].SetActive(false);
            var btn = new GameObject("btn").AddComponent<ClickSwitchBtn>();
            btn.Ctrl = new GameObject("switch").AddComponent<ClickSwitch>();
            btn.Ctrl.items = items;

            // Each DoClick moves id on by one and shows only that item. Three clicks go 0→1→2→0,
            // so a shows again and c is hidden.
            btn.DoClick();
            Assert.Equal((1, false, true), (btn.Ctrl.id, items[0].activeSelf, items[1].activeSelf));
            btn.DoClick();
            btn.DoClick();
            Assert.Equal((0, true, false), (btn.Ctrl.id, items[0].activeSelf, items[2].activeSelf));
        }

        [Fact]
        public void ClickReloadLevelReloadsTheActiveSceneOrTheBundlesScene()
        {
            // built counts the runs of scene 1's builder: one for the first load and one for the
            // reload, so the expected count is 2.
            int built = 0;
            SceneManager.Register(0, "Menu", null);
            // The builder puts the ClickReloadLevel inside the scene, so after each load
            // FindObjectOfType finds the copy built with that scene.
            SceneManager.Register(1, "Game", () => { built++; new GameObject("reload").AddComponent<ClickReloadLevel>(); });
            SceneManager.LoadScene(1);
            // The load is expected to take effect on the following Step, and so is each reload
            // below.
            PlayerLoop.Step();

            Object.FindObjectOfType<ClickReloadLevel>().DoReloadLevel();
            PlayerLoop.Step();
            Assert.Equal((2, "Game"), (built, SceneManager.GetActiveScene().name));

            // Once an AssetBundleEncryptedData with SceneName "Menu" exists, the reload is
            // expected to load that scene instead of the active one.
            new GameObject("bundle").AddComponent<AssetBundleEncryptedData>().SceneName = "Menu";
            Object.FindObjectOfType<ClickReloadLevel>().DoReloadLevel();
            PlayerLoop.Step();
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TheClickBasesSpawnAndDragACopyAndRunTheCustomThing()
        {
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<RectTransform>();
            canvas.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
            // The prefab is the template for the spawned copy; Instantiate names the copy
            // "Item(Clone)", and the copy is expected under Canvas.
            var item = GameObject.CreatePrefab("Item");
            item.AddComponent<RectTransform>();
            var source = new GameObject("Source");
            source.transform.SetParent(canvas.transform, false);
            source.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            source.AddComponent<UnityEngine.UI.Image>();
            source.AddComponent<ovClickSpawnDragable>().Dragable = item;
            // Custom is cloned from Source, so it gets the same rect and Image. Its spawning
            // component is swapped for the custom-click one, and it is moved 300 up so that a tap
            // on it cannot hit Source.
            var custom = Object.Instantiate(source);
            custom.name = "Custom";
            Object.Destroy(custom.GetComponent<ovClickSpawnDragable>());
            custom.AddComponent<ovSeldadorCustomClickObj>();
            custom.transform.SetParent(canvas.transform, false);
            ((RectTransform)custom.transform).anchoredPosition = new Vector2(0, 300);
            PlayerLoop.Step();

            Vector2 start = UIPointer.ScreenPoint(source);
            // The drag covers (200,50) in 5 moves; the copy is expected to end exactly at start
            // plus that offset, so it follows the pointer one to one.
            UIPointer.Drag(source, new Vector2(200, 50), 5);
            var copy = GameObject.Find("Canvas/Item(Clone)");
            Assert.Equal(new Vector3(start.x + 200, start.y + 50, 0), copy.transform.position);

            // A tap on Custom should log its script name followed by the object's name.
            UIPointer.Tap(custom);
            Assert.Contains("SeldadorCustomClickObj Custom", logs);
        }

        [Fact]
        public void APressOnItsColliderPlaysTheAnimatorState()
        {
            // The camera is set up so that the cube at the origin appears at the centre of the
            // screen.
            MouseEventSystemTests.MainCamera();
            var target = new GameObject("Model").AddComponent<Animator>();
            var button = new GameObject("Cube");
            button.AddComponent<BoxCollider>();
            var click = button.AddComponent<ClickPlayAnimator>();
            (click.target, click.AnimStateName, click.Speed) = (target.gameObject, "Spin", 2f);

            // A press 300 px right of the centre misses the cube's collider, so no state should
            // play.
            UIPointer.Down(new Vector2(Screen.width / 2f + 300, Screen.height / 2f));
            PlayerLoop.Step();
            UIPointer.Up();
            PlayerLoop.Step();
            Assert.Null(target.playingState);
            // A press on the centre hits the cube. After Up, the Animator is expected to play
            // "Spin" at speed 2, and the script's name to appear in the log.
            UIPointer.Down(new Vector2(Screen.width / 2f, Screen.height / 2f));
            PlayerLoop.Step();
            UIPointer.Up();
            Assert.Equal(("Spin", 2f), (target.playingState, target.speed));
            Assert.Contains("ClickPlayAnimator", logs);
        }
    }
}
