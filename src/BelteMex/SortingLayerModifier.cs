/*
 * Applies a chosen sorting layer name and order to this object's Renderer once, at Start, after
 * Awake has cached the component.
 */
using UnityEngine;

namespace BelteMex
{
    [RequireComponent(typeof(Renderer))]
    public class SortingLayerModifier : MonoBehaviour
    {
        public string LayerName = "Default";
        public int Order;

        public Renderer renderer { get; private set; }

        void Awake()
        {
            renderer = GetComponent<Renderer>();
        }

        void Start()
        {
            renderer.sortingLayerName = LayerName;
            renderer.sortingOrder = Order;
        }
    }
}
