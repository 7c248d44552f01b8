/*
 * SetARCameraCtrl starts or stops the Vuforia back camera. In both cases, it first invokes
 * HideEffectEnd on the AR_ShowTarget entry chosen by STv2.setID.
 */
using UnityEngine;
namespace TarotAR
{
    public class ARCameraCtrl : MonoBehaviour
    {
        public ServerTool_v2 STv2;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }


        public void SetARCameraCtrl(bool Op)
        {
            if (Op)
            {
                STv2.AR_ShowTarget[STv2.setID].HideEffectEnd.Invoke();
                // The camera is initialised, switched to the speed-optimised video mode and then
                // started, in that order.
                Vuforia.CameraDevice.Instance.Init(Vuforia.CameraDevice.CameraDirection.CAMERA_BACK);
                Vuforia.CameraDevice.Instance.SelectVideoMode(Vuforia.CameraDevice.CameraDeviceMode.MODE_OPTIMIZE_SPEED);
                Vuforia.CameraDevice.Instance.Start();

            }
            else
            {
                STv2.AR_ShowTarget[STv2.setID].HideEffectEnd.Invoke();
                Vuforia.CameraDevice.Instance.Stop();
            }
        }
    }
}
