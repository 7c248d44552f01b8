// JTCameraFocus: the AR camera started and stopped, auto-focus asked for again and again, and the
// touch-and-hold focus.
using MELNOTIX;
using UnityEngine;
using UnityEngine.EventSystems;
using Vuforia;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// Implements IDisposable so xUnit calls Dispose after the test. Dispose releases the pointer
    /// and deinitialises the shared CameraDevice.Instance, so the next test starts with the camera
    /// off and no touch held.
    /// </summary>
    public class JTCameraFocusTests : System.IDisposable
    {
        public JTCameraFocusTests()
        {
            // Clears the simulated loop and fixes each step at 1/60 s with real-time pacing off.
            // RunFor(2.1f) then advances a known number of frames without waiting on the clock.
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
        }

        public void Dispose()
        {
            // Releases a pointer that a failed touch-and-hold check could leave down, then
            // deinitialises the camera singleton that every test shares.
            UIPointer.Up();
            CameraDevice.Instance.Deinit();
        }

        [Fact]
        public void JTCameraFocusStartsTheCameraAndKeepsAskingForAutoFocusUntilTurnedOff()
        {
            var camera = CameraDevice.Instance;
            var focus = new GameObject("ARCamera").AddComponent<JTCameraFocus>();
            focus.SetCameraDevice(true);
            Assert.True(camera.IsActive());

            focus.SetAutoFocusMode(true);
            Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, camera.focusMode);
            // Sets normal focus by hand. The assertion after 2.1 s expects continuous auto again,
            // which shows the component keeps re-requesting auto-focus while it is on.
            camera.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
            PlayerLoop.RunFor(2.1f);
            Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, camera.focusMode);

            // With auto-focus off, the hand-set normal mode has to survive the same 2.1 s.
            focus.SetAutoFocusMode(false);
            PlayerLoop.RunFor(2.1f);
            Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_NORMAL, camera.focusMode);

            focus.IsTouch = true;
            UIPointer.Down(new Vector2(100, 100));
            // After the first step with the pointer held, the mode is still normal. Continuous
            // auto only appears after the second step, so the touch focus takes effect one frame
            // after the press.
            PlayerLoop.Step();
            Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_NORMAL, camera.focusMode);
            PlayerLoop.Step();
            Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, camera.focusMode);

            focus.SetCameraDevice(false);
            Assert.False(camera.IsActive());
        }
    }
}
