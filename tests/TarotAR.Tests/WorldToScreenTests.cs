// WorldToScreen keeps a UI object over the screen point of a world object; ScreenToWorld puts a world
// object on its plane under the screen point of a UI object. Both map through the canvas's UIDrag.
using BelteMex.Operation;
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// Each test starts with a camera, an inactive canvas whose UIDrag uses that camera, a marker
    /// under it and a ball at (2, 1, 0).
    /// </summary>
    public class WorldToScreenTests : ScreenScene
    {
        readonly Camera camera;
        readonly GameObject canvas, marker, ball;

        public WorldToScreenTests()
        {
            camera = MouseEventSystemTests.MainCamera();
            canvas = new GameObject("canvas", typeof(RectTransform));
            // Kept inactive so the component a test adds starts only once the test activates the
            // canvas.
            canvas.SetActive(false);
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<CanvasScaler>();
            canvas.AddComponent<UIDrag>().CurrentCamera = camera;
            marker = new GameObject("marker", typeof(RectTransform));
            marker.transform.SetParent(canvas.transform, false);
            ball = new GameObject("ball");
            ball.transform.position = new Vector3(2, 1, 0);
        }

        static Vector2 XY(Vector3 v) { return new Vector2(v.x, v.y); }

        [Fact]
        public void TheUIObjectFollowsTheWorldObject()
        {
            var wts = canvas.AddComponent<WorldToScreen>();
            wts.Camera = camera;
            wts.Target = ball.transform;
            wts.ScreenObject = marker.transform;
            wts.Scaler = canvas.GetComponent<CanvasScaler>();
            wts.Offset = new Vector2(0, 10);
            wts.AutoUpdate = true;
            var viewport = new GameObject("viewport").AddComponent<WorldToScreen>();
            viewport.Camera = camera;
            viewport.Target = ball.transform;
            // This one has no ScreenObject and does not use UIDrag, so it moves its own transform.
            viewport.UseUIDragFunction = false;
            viewport.AutoUpdate = true;
            canvas.SetActive(true);

            ball.transform.position = new Vector3(-3, 2, 5);
            PlayerLoop.Step();
            // The marker's position equals the ball's screen point plus the 10-pixel upward
            // Offset.
            Assert.Equal(XY(camera.WorldToScreenPoint(ball.transform.position)) + new Vector2(0, 10), XY(marker.transform.position));
            // Without UIDrag: the viewport point, centred, times PixelCount (1920 x 1080).
            Vector3 v = camera.WorldToViewportPoint(ball.transform.position);
            Assert.Equal(new Vector2((v.x - 0.5f) * 1920, (v.y - 0.5f) * 1080), XY(viewport.transform.localPosition));
        }

        [Fact]
        public void TheWorldObjectGoesUnderTheUIObjectOnItsPlane()
        {
            var stw = canvas.AddComponent<ScreenToWorld>();
            stw.Camera = camera;
            stw.ScreenTarget = marker.transform;
            stw.WorldObject = ball.transform;
            // A fresh object at the origin serves as the plane; the ball must end at z 0 on it.
            stw.WorldObjectPlane = new GameObject("plane").transform;
            stw.Canvas = canvas.GetComponent<UIDrag>();
            stw.AutoUpdate = true;
            canvas.SetActive(true);

            // After one Step, the ball's screen point, read back through the camera, must be (500,
            // 250), under the marker.
            marker.transform.localPosition = new Vector3(100, -50, 0);
            PlayerLoop.Step();
            Assert.Equal(0f, ball.transform.position.z, 4);
            Assert.Equal(new Vector2(500, 250), XY(camera.WorldToScreenPoint(ball.transform.position)));
        }
    }
}
