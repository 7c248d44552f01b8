// MultiModeUI with UIShowHide: a press on the control slides the panel between its two modes, locked while
// it moves; the mode buttons do the same; the press is kept from turning the camera.
using System.Collections.Generic;
using BelteMex;
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// The panel slides between StartPosition and EndPosition through MultiModeUI's two mode
    /// styles, with UIShowHide's OnShow, IsLock and OnComplete bound by name.
    /// </summary>
    public class UIShowHideTests
    {
        [Fact]
        public void ControlPressSlidesThePanelBetweenItsModes()
        {
            var drag = UIScene.Begin();
            var camera = drag.CustomSetting.MainCamera.gameObject.AddComponent<SeldadorCamMouseCtrl>();
            drag.CustomSetting.CameraMouseControl = camera;
            var control = UIScene.Add<Image>("Control", drag.transform, 100, 100, 400, 800);
            var panel = UIScene.Rect("Panel", drag.transform, 600, 400).gameObject.AddComponent<UIShowHide>();
            var modes = panel.gameObject.AddComponent<MultiModeUI>();
            (panel.CustomSetting, panel.UIRoot, panel.ControlUI, panel.MultiMode) = (drag.CustomSetting, drag.gameObject, control.gameObject, modes);
            (panel.StartPosition, panel.EndPosition, panel.EventMode) = (new Vector2(0, -600), Vector2.zero, UIShowHide.MouseEventMode.OnMouseDown);
            var show = new DelegateInformation { TargetBehaviour = panel, TargetMethod = "OnShow" };
            modes.ModeStyles = new List<MultiModeUI.ModeStyle>
            {
                new MultiModeUI.ModeStyle { Target = panel.gameObject, From = 1, To = 0, Time = 0.5f, OnUpdateInfo = show },
                new MultiModeUI.ModeStyle { Target = panel.gameObject, From = 0, To = 1, Time = 0.5f, OnUpdateInfo = show },
            };
            // IsLock reports the panel busy while it slides; the tap below shows that a press in
            // that time changes nothing.
            modes.IsLockedInfo = new DelegateInformation { TargetBehaviour = panel, TargetMethod = "IsLock" };
            modes.NoticeCompleteInfo = new DelegateInformation { TargetBehaviour = panel, TargetMethod = "OnComplete" };
            UIScene.Wake(drag);
            var rt = (RectTransform)panel.transform;
            Assert.Equal(new Vector2(0, -600), rt.anchoredPosition);

            // The drag starts on the control and moves 300 units, enough to turn the camera if the
            // press reached it.
            UIScene.Drag(new Vector2(400, 800), new Vector2(100, 800));
            // The press switched the panel to mode 2 and started the slide.
            Assert.Equal(2, modes.Mode);
            Assert.True(panel.IsLock());
            // The camera has not turned, because the drag began on the control.
            Assert.Equal(Quaternion.identity, camera.transform.rotation);
            // A second press mid-slide, while the panel is locked.
            UIPointer.Tap(control.gameObject);
            PlayerLoop.RunFor(0.2f);
            // 0.2 s into the 0.5 s slide, the panel is between -600 and 0.
            Assert.InRange(rt.anchoredPosition.y, -590f, -10f);
            PlayerLoop.RunFor(0.3f);
            Assert.Equal(Vector2.zero, rt.anchoredPosition);
            // Still mode 2, so the tap during the lock was not taken.
            Assert.Equal(2, modes.Mode);
            // The slide has finished, so the lock is released.
            Assert.False(panel.IsLock());

            // The mode button slides the panel back in 0.5 s, ending at StartPosition.
            panel.ButtonMode1();
            PlayerLoop.RunFor(0.6f);
            Assert.Equal((1, -600f), (modes.Mode, rt.anchoredPosition.y));

            // A drag elsewhere turns the camera.
            UIScene.Drag(new Vector2(-400, 0), new Vector2(-100, 0));
            // A drag that starts off the control reaches the camera, which turns about y.
            Assert.NotEqual(0f, camera.transform.localEulerAngles.y);
        }
    }
}
