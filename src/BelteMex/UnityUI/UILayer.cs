/*
 * Gives a UI object a Depth that UnityUIUtility's hit tests compare and that WindowLayerController
 * sets. A sub layer's depth is its window's depth plus OffsetDepth.
 */
using UnityEngine;
using BelteMex.PropertyDrawerLib.MethodEntry;
using BelteMex;
using SLua;
using BelteMex.UnityUI;

namespace BelteMex.UnityUI
{
    [CustomLuaClass]
    public class UILayer : MonoBehaviour
    {
        [SerializeField]
        public UILayerCheck CheckFunction;

        public float Depth = 0;
        public float OffsetDepth = 1;

        public UIParentItem parentItem { get; private set; }
        
        void Awake()
        {
            // Looks only at the immediate parent. A root object, or a parent without UIParentItem,
            // leaves parentItem null.
            Transform trans = transform.parent;
            if (trans != null)
            {
                parentItem = trans.GetComponent<UIParentItem>();
            }
        }

        [System.Serializable]
        public class UILayerCheck : FunctionEntry<Transform, Vector2, bool>
        {

        }
    }
}
