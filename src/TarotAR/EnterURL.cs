/*
 * Opens the string in URL with Application.OpenURL whenever EnterURLLink is called.
 */
using UnityEngine;

namespace TarotAR
{
    public class EnterURL : MonoBehaviour
    {

        public string URL;

        void Start()
        {

        }

        void Update()
        {

        }

        public void EnterURLLink()
        {
            Application.OpenURL(URL);        
        }

    }
}
