// Screen-size tools: ScaleWithCanvas rescales its target (with ScaleToMenu beside it) or letterboxes a
// camera as the view camera's pixel size changes; CameraSizeScaler with CameraSize and
// FieldOfViewModifier adapt a camera; ParticleSystemScaler follows its particles' scale.
using BelteMex.GUITool;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    public class ScaleWithCanvasTests : ScreenScene
    {
        /// <summary>
        /// The main camera whose pixel size every scaler here reads.
        /// </summary>
        readonly Camera camera;

        public ScaleWithCanvasTests()
        {
            camera = MouseEventSystemTests.MainCamera();
        }

        /// <summary>
        /// A step after the change lets the scalers see the new size and call their listeners.
        /// </summary>
        static void Resize(int w, int h)
        {
            Screen.width = w;
            Screen.height = h;
            PlayerLoop.Step();
        }

        [Fact]
        public void TargetAndMenuFollowTheScreenAspect()
        {
            var go = new GameObject("ui", typeof(RectTransform));
            go.SetActive(false);
            var scaler = go.AddComponent<ScaleWithCanvas>();
            scaler.ViewCamera = camera;
            scaler.Target = go.transform;
            var menu = go.AddComponent<ScaleToMenu>();
            menu.ScaleEffect = scaler;
            menu.Menu = new GameObject("menu", typeof(RectTransform)).GetComponent<RectTransform>();
            menu.Menu.sizeDelta = new Vector2(300, 100);
            menu.ScaleTarget = new GameObject("content", typeof(RectTransform)).GetComponent<RectTransform>();
            menu.ScaleTarget.sizeDelta = new Vector2(760, 100);
            // The menu recomputes its content scale on each screen change the scaler reports.
            scaler.OnChangeScreenSize.AddPersistentListener(menu.OnChangeScreenSize);
            go.SetActive(true);

            // 800 x 600 against 1920 x 1080: rate 1440 / 1920; the menu takes 400 of 1920, the rest is 2 x 760.
            Assert.Equal(new Vector3(0.75f, 0.75f, 1), go.transform.localScale);
            Assert.Equal(2f, menu.ScaleTarget.localScale.x, 4);
            Resize(600, 600);
            // At 600 x 600 the rate is 1080 / 1920 = 0.5625; the menu then covers 300 / 0.5625 =
            // 533.3 of 1920, and the remaining 1386.7 over 760 gives about 1.825.
            Assert.Equal(0.5625f, go.transform.localScale.x, 4);
            Assert.Equal((1920 - 300 / 0.5625f) / 760, menu.ScaleTarget.localScale.x, 4);
        }

        [Fact]
        public void ViewportRectLetterboxesTheCamera()
        {
            Screen.width = 1024;
            Screen.height = 768;
            var target = new GameObject("ui camera").AddComponent<Camera>();
            var go = new GameObject("scaler");
            go.SetActive(false);
            var scaler = go.AddComponent<ScaleWithCanvas>();
            scaler.ViewCamera = camera;
            scaler.ScaleCamera = true;
            scaler.UseViewportRect = true;
            scaler.TargetCamera = target;
            scaler.BaseOrthoSize = 5;
            go.SetActive(true);

            // A 16:9 view in 1024 x 768 is 1024 x 576, which is 0.75 of the height, leaving a
            // 0.125 band above and below.
            Assert.Equal(new Rect(0, 0.125f, 1, 0.75f), target.rect);
            Assert.Equal(5f, target.orthographicSize);
            // The viewport counts y from the bottom, so a bottom margin of 144 of 1440 raises the rect.
            scaler.Bottom = 144;
            scaler.OnCalculateRate();
            // The 144 / 1440 = 0.1 bottom margin adds to the y of 0.125 and takes the same from
            // the height of 0.75.
            Assert.Equal(new Rect(0, 0.225f, 1, 0.65f), target.rect);
        }

        [Fact]
        public void CameraSizeFollowsTheScalerWithinItsLimits()
        {
            camera.orthographic = true;
            var go = new GameObject("scaler");
            go.SetActive(false);
            var scaler = go.AddComponent<CameraSizeScaler>();
            scaler.targetCamera = camera;
            var size = go.AddComponent<CameraSize>();
            size.targetCamera = camera;
            size.Scaler = scaler;
            scaler.OnChangeScreenSize.AddPersistentListener(size.OnCameraChangeSize);
            go.SetActive(true);

            // At the starting size the scale is 0.75, and the ortho size grows to 5 / 0.75 = 6.67.
            PlayerLoop.Step();
            Assert.Equal(0.75f, scaler.Scale, 4);
            Assert.Equal(5 / 0.75f, camera.orthographicSize, 4);
            // Wider than the reference: 5 / 1.5 is under the minimum, the camera's first size.
            Resize(1600, 600);
            Assert.Equal(1.5f, scaler.Scale, 4);
            Assert.Equal(5f, camera.orthographicSize);
        }

        [Fact]
        public void FieldOfViewKeepsTheHorizontalView()
        {
            // The field of view is 60 at the starting size, falls to about 57.8 at 1440 x 1080 and
            // to 45 at 1920 x 1080, and a wider 2560 x 1080 stays at 45.
            camera.gameObject.AddComponent<FieldOfViewModifier>();
            PlayerLoop.Step();
            Assert.Equal(60f, camera.fieldOfView);
            Resize(1440, 1080);
            Assert.Equal(57.8f, camera.fieldOfView, 1);
            Resize(1920, 1080);
            Assert.Equal(45f, camera.fieldOfView, 3);
            Resize(2560, 1080);
            Assert.Equal(45f, camera.fieldOfView);
        }

        [Fact]
        public void ParticlesFollowTheScaleOfTheirScaleTransform()
        {
            var root = new GameObject("root").transform;
            var ps = new GameObject("particles").AddComponent<ParticleSystem>();
            ps.transform.SetParent(root, false);
            ps.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            ps.SetParticles(new[] { new ParticleSystem.Particle { position = new Vector3(1, 0, 0), size = 0.5f, velocity = Vector3.up } }, 1);
            var scaler = new GameObject("scaler").AddComponent<ParticleSystemScaler>();
            scaler.DefaultParticleList = new[] { new ParticleSystemScaler.ScalerInitItem { ParticleSystem = ps, ParticleScale = root } };
            // One step lets the scaler start before the scale changes.
            PlayerLoop.Step();

            // Doubling the root's scale doubles the live particle's position, size and velocity:
            // (1, 0, 0) to (2, 0, 0), 0.5 to 1, up to (0, 2, 0); the start size and speed read 2
            // and 10.
            root.localScale = new Vector3(2, 2, 2);
            scaler.OnChangeScale();
            var live = new ParticleSystem.Particle[1];
            ps.GetParticles(live);
            Assert.Equal(2f, ps.startSize, 4);
            Assert.Equal(10f, ps.startSpeed, 4);
            Assert.Equal(new Vector3(2, 0, 0), live[0].position);
            Assert.Equal(1f, live[0].size, 4);
            Assert.Equal(new Vector3(0, 2, 0), live[0].velocity);
        }
    }
}
