// The UI scene that the UnityUI tests build, as a scene file holds it: a screen-space canvas of the screen's
// size with its scaler (Expand), raycaster and UIDrag (viewed through the settings' camera). It is built
// inactive, so that a test adds its objects and sets their fields before Wake runs their Awake.
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.UI;

namespace TarotAR.Tests
{
    static class UIScene
    {
        public static UIDrag Begin()
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
            var root = new GameObject("UI");
            root.SetActive(false);
            root.AddComponent<RectTransform>();
            root.AddComponent<Canvas>();
            var scaler = root.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
            scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
            root.AddComponent<GraphicRaycaster>();
            var settings = new GameObject("Settings").AddComponent<CustomSetting>();
            settings.MainCamera = new GameObject("Camera").AddComponent<Camera>();
            var drag = root.AddComponent<UIDrag>();
            drag.CustomSetting = settings;
            return drag;
        }

        /// <summary>Activates the scene: every Awake runs, then a frame runs every Start.</summary>
        public static void Wake(UIDrag drag)
        {
            drag.gameObject.SetActive(true);
            PlayerLoop.Step();
        }

        public static RectTransform Rect(string name, Transform parent, float width, float height, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            var rt = go.AddComponent<RectTransform>();
            rt.sizeDelta = new Vector2(width, height);
            rt.anchoredPosition = new Vector2(x, y);
            return rt;
        }

        public static T Add<T>(string name, Transform parent, float width, float height, float x = 0, float y = 0) where T : Component
        {
            var rt = Rect(name, parent, width, height, x, y);
            rt.gameObject.AddComponent<Image>();
            return rt.gameObject.GetComponent<T>() ?? rt.gameObject.AddComponent<T>();
        }

        /// <summary>The screen point of a canvas position (the canvas is centred on the screen).</summary>
        public static Vector2 Screen(float x, float y) => new Vector2(UnityEngine.Screen.width / 2f + x, UnityEngine.Screen.height / 2f + y);

        /// <summary>A press at one canvas point, moved to another in steps, and released; a frame follows each.</summary>
        public static void Drag(Vector2 from, Vector2 to, int steps = 4)
        {
            UnityEngine.EventSystems.UIPointer.Down(Screen(from.x, from.y));
            PlayerLoop.Step();
            for (int i = 1; i <= steps; i++)
            {
                var p = Vector2.Lerp(from, to, (float)i / steps);
                UnityEngine.EventSystems.UIPointer.Move(Screen(p.x, p.y));
                PlayerLoop.Step();
            }
            UnityEngine.EventSystems.UIPointer.Up(Screen(to.x, to.y));
            PlayerLoop.Step();
        }
    }
}
