/*
 * Sets a renderer's sorting order to a window canvas's order plus an offset.
 */
using UnityEngine;
using UnityEngine.UI;
using BelteMex.UnityUI;

namespace BelteMex.UnityUI
{
    public class RendererLayerEvent : MonoBehaviour
    {
        public Renderer Renderer;
        public int OrderOffset = 1;
        public WindowLayer WindowLayer;

        public void OnChangeLayer()
        {
            // The order is copied at each call, not tracked; e.g. canvas order 5 with offset 1
            // gives 6.
            Renderer.sortingOrder = WindowLayer.WindowCanvas.sortingOrder + OrderOffset;
        }
        // Use this for initialization
        void Start()
        {
        }
    }
}
