// Stand-in only (no Unity counterpart): a text picture of the screen for the example's `screen` command
// and for tests. One line per active, enabled Graphic under an active root canvas, in drawing order:
// its path, what it shows (a Text's text, an Image's sprite name), its colour, the alpha of the
// CanvasGroups above it multiplied together, and its scale below the canvas (local scales multiplied).
// Texts with no text show nothing and are left out.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.UI
{
    public static class UIScreen
    {
        public static string Dump()
        {
            List<string> lines = new List<string>();
            foreach (Canvas canvas in EventSystems.UIPointer.RootCanvases())
                EventSystems.UIPointer.Walk(canvas.transform, t => Add(t, canvas.transform, lines));
            return string.Join("\n", lines);
        }

        static void Add(Transform t, Transform canvas, List<string> lines)
        {
            foreach (Graphic g in t.GetComponents<Graphic>())
            {
                if (!g.isActiveAndEnabled) continue;
                string shows;
                Text text = g as Text;
                Image image = g as Image;
                if (text != null)
                {
                    if (text.text.Length == 0) continue;
                    shows = "text \"" + text.text.Replace("\n", "\\n") + "\"";
                }
                else if (image != null)
                    shows = image.sprite != null ? "sprite \"" + image.sprite.name + "\"" : "image";
                else
                    shows = g.GetType().Name;
                lines.Add(Path(t) + "  " + shows + "  color " + Hex(g.color) + "  alpha " + F(GroupAlpha(t)) + "  scale " + Scale(t, canvas));
                break;
            }
        }

        static string Path(Transform t)
        {
            string path = t.name;
            for (Transform p = t.parent; p != null; p = p.parent) path = p.name + "/" + path;
            return path;
        }

        static float GroupAlpha(Transform t)
        {
            float alpha = 1f;
            foreach (CanvasGroup g in CanvasGroup.Above(t)) alpha *= g.alpha;
            return alpha;
        }

        static string Scale(Transform t, Transform canvas)
        {
            Vector3 s = Vector3.one;
            for (; t != null && t != canvas; t = t.parent) s = Vector3.Scale(s, t.localScale);
            return Mathf.Approximately(s.x, s.y) ? F(s.x) : "(" + F(s.x) + ", " + F(s.y) + ")";
        }

        static string Hex(Color c)
        {
            Color32 c32 = c;
            return "#" + c32.r.ToString("X2") + c32.g.ToString("X2") + c32.b.ToString("X2") + c32.a.ToString("X2");
        }

        static string F(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
    }
}
