// UISettings arranges the settings groups for the mode and the platform (woken by the root group's
// AwakeAction), wires the 2D move and scale buttons to the UIEventManager, and exits back to the menu
// scene through the asset-bundle loader, or quits.
using System.Collections.Generic;
using BelteMex.AssetBundleLib;
using BelteMex.UnityUI;
using DalroRo.Standard;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// Target of the "2D" task in UIEventManager; it records which of the two button handlers the
    /// taps reached.
    /// </summary>
    public class MoveScaleButtons : MonoBehaviour
    {
        public readonly List<string> Clicks = new List<string>();
        public void ButtonMoveClick() { Clicks.Add("move"); }
        public void ButtonScaleClick() { Clicks.Add("scale"); }
    }

    public class UISettingsTests
    {
        /// <summary>
        /// Builds a collapse group: a 200 × 40 rect with a zero-height View and a full-size Icon,
        /// docked to itself with no dock type, which UISettings then re-docks.
        /// </summary>
        static CollapseItem Group(string name, Transform parent)
        {
            var group = UIScene.Rect(name, parent, 200, 40).gameObject.AddComponent<CollapseItem>();
            group.CollapseView = UIScene.Add<Image>("View", group.transform, 200, 0);
            group.IconView = UIScene.Add<Image>("Icon", group.transform, 200, 40);
            (group.BasePosition, group.DockItem, group.DockTypeValue) = ((RectTransform)group.transform, group, CollapseItem.DockType.None);
            // The group's own images take no raycasts, so only the buttons inside answer a tap.
            group.IconView.raycastTarget = group.CollapseView.raycastTarget = false;
            return group;
        }

        [Fact]
        public void GroupsFollowModeAndPlatformAndExitGoesBack()
        {
            // The test sets Application.platform, so it is saved here and restored in finally for
            // the tests that follow.
            var platform = Application.platform;
            try
            {
                var drag = UIScene.Begin();
                // Read back below to check the cursor setting that each mode applies.
                drag.CustomSetting.CameraMouseControl = drag.CustomSetting.MainCamera.gameObject.AddComponent<SeldadorCamMouseCtrl>();
                var menu = UIScene.Rect("Menu", drag.transform, 400, 800);
                var settings = UIScene.Rect("Settings", menu, 10, 10).gameObject.AddComponent<UISettings>();
                (settings.CustomSetting, settings.Mode) = (drag.CustomSetting, UISettings.OperationMode.OperationMode2D);
                settings.Group_FullScreen = Group("FullScreen", menu);
                settings.Group_Screen = Group("Screen", menu);
                settings.Group_3D = Group("Collapse_3D", menu);
                settings.Group_2D = Group("Collapse_2D", menu);
                settings.Group_Other = Group("Other", menu);
                // Found below by their path under Collapse_2D.
                UIScene.Add<Button>("Button_Move", settings.Group_2D.transform, 40, 40);
                UIScene.Add<Button>("Button_Scale", settings.Group_2D.transform, 40, 40, 50, 0);
                settings.ScaleMoveSystem = UIScene.Rect("ScaleMove", drag.transform, 10, 10).gameObject;
                // Starts inactive; 2D mode is expected to switch it on.
                settings.ScaleMoveSystem.SetActive(false);
                var events = drag.gameObject.AddComponent<UIEventManager>();
                var buttons = drag.gameObject.AddComponent<MoveScaleButtons>();
                // Task "2D" points at MoveScaleButtons, and the taps are expected to reach its
                // handlers through this task.
                events.Tasks = new[] { new UIEventManager.UIEventTarget { Name = "2D", Target = buttons } };
                settings.AssetBundleLoader = drag.gameObject.AddComponent<AssetBundleLoader>();
                settings.AssetBundleLoader.MenuScene = "MainMenu";
                // Root is added last, and its AwakeAction runs CollapsedItemAwakeAction on it, so
                // the arrangement happens at Wake, with every other field already set.
                settings.Group_Root = Group("Root", menu);
                settings.Group_Root.AwakeAction.AddPersistentListener(() => settings.CollapsedItemAwakeAction(settings.Group_Root));
                UIScene.Wake(drag);

                // In 2D on this platform, each group docks under the one before it: Screen under
                // FullScreen, 2D under Screen, Other under 2D.
                Assert.Equal((settings.Group_FullScreen, settings.Group_Screen, settings.Group_2D), (settings.Group_Screen.DockItem, settings.Group_2D.DockItem, settings.Group_Other.DockItem));
                // In 2D mode the 3D group is left out of the root's children.
                Assert.Equal(new[] { settings.Group_FullScreen, settings.Group_Screen, settings.Group_2D, settings.Group_Other }, settings.Group_Root.ChildItem);
                Assert.True(settings.Group_2D.gameObject.activeSelf && settings.ScaleMoveSystem.activeSelf);
                // 3D is hidden and the camera's ChangeCursor stays off in 2D.
                Assert.False(settings.Group_3D.gameObject.activeSelf || drag.CustomSetting.CameraMouseControl.ChangeCursor);
                UIPointer.Tap(GameObject.Find("UI/Menu/Collapse_2D/Button_Move"));
                UIPointer.Tap(GameObject.Find("UI/Menu/Collapse_2D/Button_Scale"));
                Assert.Equal(new[] { "move", "scale" }, buttons.Clicks);

                // In a web page the screen group goes, and 3D docks under the full-screen group.
                Application.platform = RuntimePlatform.WebGLPlayer;
                // The arrangement is rerun by calling the awake action by hand after the mode and
                // platform change.
                settings.Mode = UISettings.OperationMode.OperationMode3D;
                settings.CollapsedItemAwakeAction(settings.Group_Root);
                Assert.False(settings.Group_Screen.gameObject.activeSelf);
                // With Screen gone, 3D docks straight under FullScreen, which also takes it as its
                // EffectItem.
                Assert.Equal((settings.Group_FullScreen, settings.Group_3D), (settings.Group_3D.DockItem, settings.Group_FullScreen.EffectItem));
                // 3D mode shows the 3D group and turns ChangeCursor on.
                Assert.True(settings.Group_3D.gameObject.activeSelf && drag.CustomSetting.CameraMouseControl.ChangeCursor);

                // Registers a scene under the loader's MenuScene name; loading it creates a
                // MainMenuRoot object, so the exit's result can be seen.
                SceneManager.Register(7, "MainMenu", () => new GameObject("MainMenuRoot"));
                settings.ExitButton();
                // The scene load is complete after this frame.
                PlayerLoop.Step();
                Assert.NotNull(GameObject.Find("MainMenuRoot"));
                // This exit goes back to the menu instead of quitting.
                Assert.False(Application.QuitRequested);
            }
            finally
            {
                Application.platform = platform;
            }
        }
    }
}
