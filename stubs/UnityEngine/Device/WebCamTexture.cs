// Stand-in for UnityEngine.WebCamTexture / WebCamDevice: only the device list. No camera exists here;
// the list answers from the CameraAvailable setting (the example's or a test's): one back camera, or none.
namespace UnityEngine
{
    public struct WebCamDevice
    {
        readonly string deviceName;
        readonly bool frontFacing;

        public WebCamDevice(string name, bool isFrontFacing)
        {
            deviceName = name;
            frontFacing = isFrontFacing;
        }
    }

    public class WebCamTexture
    {
        /// <summary>Stand-in setting: whether this device has a usable camera.</summary>
        public static bool CameraAvailable = true;

        public static WebCamDevice[] devices
        {
            get
            {
                return CameraAvailable ? new[] { new WebCamDevice("Camera 0", false) } : new WebCamDevice[0];
            }
        }
    }
}
