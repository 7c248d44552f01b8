/*
 * Keeps this canvas drawn just above its window's canvas. For example, a window sortingOrder of 30
 * with OrderOffset 1 gives 31.
 */
using UnityEngine;

using SLua;

using BelteMex;

namespace BelteMex.UnityUI
{
    public class UILayerEvent : MonoBehaviour
    {
        public Canvas LayerModify;
        public WindowLayer WindowLayer;

        public int OrderOffset = 1;

        public void OnChangeLayer()
        {
            // Reads the window's current order, so it must run after that order is updated.
            LayerModify.sortingOrder = WindowLayer.WindowCanvas.sortingOrder + OrderOffset;
        }

        void Start()
        {

        }

        void Update()
        {

        }
    }
}
