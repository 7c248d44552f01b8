// UICanvasModifier keeps its UI camera's orthographic size that of the settings' NGUI camera.
using BelteMex.UnityUI;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// Runs UICanvasModifier inside the shared UI scene and reads its camera back after one frame.
    /// </summary>
    public class UICanvasModifierTests
    {
        [Fact]
        public void UICameraFollowsTheNGUICameraSize()
        {
            var drag = UIScene.Begin();
            drag.CustomSetting.NGUICamera = new GameObject("NGUI").AddComponent<Camera>();
            var modifier = drag.gameObject.AddComponent<UICanvasModifier>();
            (modifier.CustomSetting, modifier.UICamera) = (drag.CustomSetting, new GameObject("UICamera").AddComponent<Camera>());
            UIScene.Wake(drag);
            // The size changes only after Wake, so the copy has to happen in the frame that
            // follows, not just at start-up.
            drag.CustomSetting.NGUICamera.orthographicSize = 3.5f;
            PlayerLoop.Step();
            Assert.Equal(3.5f, modifier.UICamera.orthographicSize);
        }
    }
}
