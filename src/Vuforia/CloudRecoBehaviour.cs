/*
 * Concrete cloud recognition component; all its behaviour comes from CloudRecoAbstractBehaviour.
 */
using UnityEngine;

namespace Vuforia
{
    public class CloudRecoBehaviour : CloudRecoAbstractBehaviour
    {

    }
}
