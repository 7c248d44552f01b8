/*
 * Concrete excess area component; all its behaviour comes from HideExcessAreaAbstractBehaviour.
 */
using UnityEngine;

namespace Vuforia
{
    public class HideExcessAreaBehaviour : HideExcessAreaAbstractBehaviour
    {

    }
}
