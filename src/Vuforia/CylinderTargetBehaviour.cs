/*
 * Concrete cylinder target component; all its behaviour comes from
 * CylinderTargetAbstractBehaviour.
 */
using UnityEngine;

namespace Vuforia
{
    public class CylinderTargetBehaviour : CylinderTargetAbstractBehaviour
    {

    }
}
