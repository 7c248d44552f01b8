/*
 * Only holds a layer index and a sorting order as inspector values and does nothing on its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelteMex.GUITool
{
    public class PriorityModifier : MonoBehaviour
    {
        public int LayerIndex;
        public int SortingOrder;

        void Start()
        {
        }
    }
}
