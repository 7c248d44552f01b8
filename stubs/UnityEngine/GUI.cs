// Stand-in for Unity's immediate-mode GUI (GUI, the legacy GUILayer component): nothing is drawn, so a
// control hands back what it was given.
namespace UnityEngine
{
    public static class GUI
    {
        public static string TextArea(Rect position, string text) { return text; }
    }

    public class GUILayer : Behaviour
    {
    }
}
