/*
 * Loads a font through an AssetBundleResourceLoader on the same object and, when Final is called,
 * puts it on every UI Text that uses the Arial font.
 */
using BelteMex.AssetBundleLib;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using BelteMex;

namespace BelteMex
{

    public class WebGLFontLoader : MonoBehaviour
    {

        public Font Arial;
        AssetBundleResourceLoader fontLoader;
        private Font font;
        void Start()
        {
            fontLoader = GetComponent<AssetBundleResourceLoader>();
            if (fontLoader != null)
            {
                fontLoader.StartLoad();
            }
        }

        public void Final()
        {
            if (fontLoader != null)
            {
                font = fontLoader.GetAsset("webglfont") as Font;
            }
            if (font != null)
            {
                // FindObjectsOfTypeAll also returns inactive objects, so hidden Text gets the font
                // too; nothing changes if the asset webglfont did not load as a Font.
                Text[] txts = Resources.FindObjectsOfTypeAll<Text>();
                for (int i = 0; i < txts.Length; i++)
                {
                    Text txt = txts[i];
                    if (txt.font == Arial)
                    {
                        txt.font = font;
                    }
                }

            }
        }
    }
}
