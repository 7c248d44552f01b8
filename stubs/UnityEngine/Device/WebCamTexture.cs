// Stand-in for UnityEngine.WebCamTexture / WebCamDevice: only the device list. No camera exists here;
// the list answers from the CameraAvailable setting (the example's or a test's): one camera, or none.
namespace UnityEngine
{
    public struct WebCamDevice
    {
    }

    public class WebCamTexture
    {
        /// <summary>Stand-in setting: whether this device has a usable camera.</summary>
        public static bool CameraAvailable = true;

        public static WebCamDevice[] devices
        {
            get
            {
                return new WebCamDevice[CameraAvailable ? 1 : 0];
            }
        }
    }
}
