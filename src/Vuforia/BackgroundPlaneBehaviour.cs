/*
 * Concrete background plane component; all its behaviour comes from
 * BackgroundPlaneAbstractBehaviour.
 */
using UnityEngine;

namespace Vuforia
{
    public class BackgroundPlaneBehaviour : BackgroundPlaneAbstractBehaviour
    {

    }
}
