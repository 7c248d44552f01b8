// Stand-in for UnityEngine.Cursor: whether the mouse cursor shows; nothing draws it here.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
