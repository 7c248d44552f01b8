// Stand-in for the Vuforia *AbstractBehaviour bases of the five concrete components in src/Vuforia/.
// Image and cylinder targets are trackables; the others are plain components with nothing to do
// without a camera.
using UnityEngine;

namespace Vuforia
{
    public abstract class ImageTargetAbstractBehaviour : TrackableBehaviour
    {
    }

    public abstract class CylinderTargetAbstractBehaviour : TrackableBehaviour
    {
    }

    public abstract class CloudRecoAbstractBehaviour : MonoBehaviour
    {
    }

    public abstract class BackgroundPlaneAbstractBehaviour : MonoBehaviour
    {
    }

    public abstract class HideExcessAreaAbstractBehaviour : MonoBehaviour
    {
    }
}
