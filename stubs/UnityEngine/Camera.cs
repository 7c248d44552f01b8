// Stand-in for UnityEngine.Camera: the project only adds, finds and passes on Camera components (no drawing, no projection).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }
}
