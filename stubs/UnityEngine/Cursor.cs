// Stand-in for UnityEngine.Cursor: whether the mouse cursor shows and which image it takes; nothing
// draws it here.
namespace UnityEngine
{
    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        /// <summary>Takes the image (null: the system arrow) and its hot spot; no cursor is drawn here.</summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }
}
