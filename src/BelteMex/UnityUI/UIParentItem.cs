/*
 * Base class with virtual mouse hooks. By default OnUpdateMouseDown returns false. UILayer looks
 * for this component on its parent.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelteMex.UnityUI
{
    public class UIParentItem : MonoBehaviour
    {
        public virtual void OnUpdateMouseMove()
        {
        }
        
        public virtual bool OnUpdateMouseDown(RaycastResult raycastInfo)
        {
            return false;
        }
        
        public virtual void OnUpdateMouseUp()
        {
        }
    }
}
