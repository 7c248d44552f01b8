/*
 * Concrete image target component; all its behaviour comes from ImageTargetAbstractBehaviour.
 */
using UnityEngine;

namespace Vuforia
{
    public class ImageTargetBehaviour : ImageTargetAbstractBehaviour
    {

    }
}
