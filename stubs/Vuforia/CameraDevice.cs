// Stand-in for Vuforia.CameraDevice: the AR camera device. No camera exists here; it keeps the state
// that its callers read back (initialised, active, direction, focus mode).
namespace Vuforia
{
    public class CameraDevice
    {
        public enum CameraDirection
        {
            CAMERA_DEFAULT,
            CAMERA_BACK,
            CAMERA_FRONT
        }

        public enum CameraDeviceMode
        {
            MODE_OPTIMIZE_SPEED
        }

        public enum FocusMode
        {
            FOCUS_MODE_NORMAL,
            FOCUS_MODE_CONTINUOUSAUTO
        }

        static readonly CameraDevice instance = new CameraDevice();

        public static CameraDevice Instance
        {
            get { return instance; }
        }

        bool inited;
        bool active;
        CameraDirection direction = CameraDirection.CAMERA_DEFAULT;

        /// <summary>Opens the camera facing the given way; refused while the camera runs.</summary>
        public bool Init(CameraDirection cameraDirection)
        {
            if (active)
                return false;
            inited = true;
            direction = cameraDirection;
            return true;
        }

        public bool Deinit()
        {
            if (!inited)
                return false;
            active = false;
            inited = false;
            return true;
        }

        public bool SelectVideoMode(CameraDeviceMode mode)
        {
            return inited;
        }

        /// <summary>Starts the camera; it must be initialised first.</summary>
        public bool Start()
        {
            if (!inited)
                return false;
            active = true;
            return true;
        }

        public bool Stop()
        {
            if (!active)
                return false;
            active = false;
            return true;
        }

        public bool IsActive()
        {
            return active;
        }

        public CameraDirection GetCameraDirection()
        {
            return direction;
        }

        /// <summary>Stand-in only: the focus mode last set while the camera was initialised.</summary>
        public FocusMode focusMode { get; private set; }

        public bool SetFocusMode(FocusMode mode)
        {
            if (inited)
                focusMode = mode;
            return inited;
        }
    }
}
