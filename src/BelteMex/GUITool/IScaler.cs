/*
 * Base of the components that publish a screen scale factor, such as CameraSizeScaler, so that
 * others (CameraSize) can read Scale without knowing how it is worked out.
 */
using UnityEngine;

namespace BelteMex.GUITool {
    public abstract class IScaler : MonoBehaviour {
        public abstract float Scale { get; }
    }
}
