// Stand-in for UnityEngine.Renderer, MeshRenderer, LineRenderer, SpriteRenderer, Collider and BoxCollider: components
// with an enabled flag, renderers with their sorting layer and order; nothing is drawn and there is no
// physics.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public class LineRenderer : Renderer
    {
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
    }
}
