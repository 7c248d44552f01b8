/*
 * Declares an empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace BelteMex.StepAnimation
{
    public class StepElement : MonoBehaviour
    {

    }
}
