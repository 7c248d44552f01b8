// Stand-in for UnityEngine.Renderer, MeshRenderer, Collider and BoxCollider: components with an enabled
// flag; nothing is drawn and there is no physics.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
    }
}
