// Stand-in for UnityEngine.Material: a named material asset (an asset kind of the placeholder bundle
// format); nothing is drawn.
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
