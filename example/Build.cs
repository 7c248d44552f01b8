// Small helpers that the scene builders use to make the objects a scene file would hold.
using TarotAR;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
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

    /// <summary>The scene's black cover over the whole canvas, which fades out as the scene starts.</summary>
    public static CoverChange Cover(Transform canvas)
    {
        var image = Image("Cover", canvas, 1080, 1920);
        image.color = Color.black;
        var cover = image.gameObject.AddComponent<CoverChange>();
        cover.CG = image.gameObject.AddComponent<CanvasGroup>();
        return cover;
    }

    /// <summary>An entry of the object's EventTrigger (added if missing) that calls the action, as the inspector wires it.</summary>
    public static EventTrigger Trigger(GameObject go, EventTriggerType type, UnityAction call)
    {
        var trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
        var entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddPersistentListener(_ => call());
        trigger.triggers.Add(entry);
        return trigger;
    }

    /// <summary>A placeholder sprite: a blank 2x2 texture under the given name.</summary>
    public static Sprite Sprite(string name)
    {
        var sprite = UnityEngine.Sprite.Create(new Texture2D(2, 2), new UnityEngine.Rect(0, 0, 2, 2), Vector2.zero);
        sprite.name = name;
        return sprite;
    }
}
