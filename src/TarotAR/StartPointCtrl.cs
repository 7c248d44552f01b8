/*
 * Stops all page narration when the scroll view changes page, by polling SRC.lastPointID each
 * frame.
 */
using UnityEngine;

namespace TarotAR
{
    public class StartPointCtrl : MonoBehaviour
    {
        public ScrollRectCtrl SRC;

        void Start()
        {
        }

        void Update()
        {
            // tempPointID starts at 0, so nothing is stopped until the page first differs from 0.
            if (tempPointID != SRC.lastPointID)
            {
                tempPointID = SRC.lastPointID;
                StopALLAudio();
            }
        }

        public AudioPointStart[] APS = new AudioPointStart[10];
        private int tempPointID = 0;

        public void StopALLAudio()
        {
            for (int i = 0; i < APS.Length; i++)
            {
                APS[i].ChangePage();
            }
        }
    }
}
