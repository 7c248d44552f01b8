// Small helpers that the scene builders use to make the objects a scene file would hold.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static class Build
{
    public static GameObject Obj(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    /// <summary>A UI object: a RectTransform of the given size at the given anchored position, anchored at the parent's centre.</summary>
    public static RectTransform Rect(string name, Transform parent, float width = 100, float height = 100, float x = 0, float y = 0)
    {
        var rt = Obj(name, parent).AddComponent<RectTransform>();
        rt.sizeDelta = new Vector2(width, height);
        rt.anchoredPosition = new Vector2(x, y);
        return rt;
    }

    /// <summary>A screen-space overlay canvas with a scaler.</summary>
    public static Canvas Canvas(string name, float referenceWidth = 1080, float referenceHeight = 1920)
    {
        var go = Obj(name);
        go.AddComponent<RectTransform>();
        var canvas = go.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        var scaler = go.AddComponent<CanvasScaler>();
        scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        scaler.referenceResolution = new Vector2(referenceWidth, referenceHeight);
        return canvas;
    }

    public static Text Text(string name, Transform parent, string text = "", float width = 400, float height = 80, float x = 0, float y = 0)
    {
        var t = Rect(name, parent, width, height, x, y).gameObject.AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent, float width = 100, float height = 100, float x = 0, float y = 0)
    {
        return Rect(name, parent, width, height, x, y).gameObject.AddComponent<Image>();
    }

    /// <summary>A button with an image; onClick is wired as the inspector would (a persistent listener).</summary>
    public static Button Button(string name, Transform parent, UnityAction onClick = null, float width = 200, float height = 100, float x = 0, float y = 0)
    {
        var image = Image(name, parent, width, height, x, y);
        var button = image.gameObject.AddComponent<Button>();
        if (onClick != null) button.onClick.AddPersistentListener(onClick);
        return button;
    }

    public static CanvasGroup Group(string name, Transform parent, float width = 1080, float height = 1920)
    {
        return Rect(name, parent, width, height).gameObject.AddComponent<CanvasGroup>();
    }
}
