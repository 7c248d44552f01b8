/*
 * Orders a stack of windows. SetWindowToTop moves the chosen window to the last sibling, then
 * gives every window a depth, sortingOrder and z from its sibling index. The controller also takes
 * part in a drag sequence. ObjectFilter records CurrentDrag. ObjectModifier raises the window and
 * sends the start events. ObjectUpdate then applies scaling each step. DoDestroyObject ends the
 * drag and clears CurrentDrag.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using BelteMex.ProgramTool;

namespace BelteMex.UnityUI
{
    public class WindowLayerController : MonoBehaviour
    {
        public WindowLayer[] TopUIObjects;
        public UIDrag[] DragEventsToClear;

        /// <summary>
        /// For sibling index i: layerID = LayerOffset + i * SortingOrderDistance and z =
        /// -LengthPerLayer * i. With the defaults, i = 2 gives 30 and -200.
        /// </summary>
        public float LengthPerLayer = 100f;
        public int LayerOffset = 10;
        public int SortingOrderDistance = 10;

        public UnityEngine.Events.UnityEvent OnDragStart;
        public UnityEngine.Events.UnityEvent OnDrag, OnDragEnd;

        public WindowDragController CurrentDrag;
        /// <summary>
        /// True only while ObjectModifier runs the first ObjectUpdate, which switches the start
        /// events in place of the drag events.
        /// </summary>
        bool bFirstUpdate = false;

        /// <summary>
        /// Every TopUIObjects entry must be non-null, because each one is dereferenced.
        /// </summary>
        public bool Contains(GameObject obj)
        {
            for (int i = 0; i < TopUIObjects.Length; ++i)
            {
                if (TopUIObjects[i].gameObject == obj)
                {
                    return true;
                }
            }

            return false;
        }

        public void SetWindowToTop(string id)
        {
            int intId;

            // A non-numeric or out-of-range id does nothing.
            if (int.TryParse(id, out intId))
            {
                if (intId >= 0 && intId < TopUIObjects.Length)
                {
                    SetWindowToTop(TopUIObjects[intId].gameObject);
                }
            }
        }

        public void SetWindowToTop(int index)
        {
            if (index >= 0 && index < TopUIObjects.Length)
            {
                SetWindowToTop(TopUIObjects[index].gameObject);
            }
        }

        public void SetWindowToTop(GameObject obj)
        {
            // Does nothing when obj has no WindowLayer. Two passes are needed: the first moves the
            // target to the last sibling, which shifts the others' sibling indices. The second
            // pass reads those updated indices. Example: three windows at 0, 1 and 2, raise the
            // one at 0. It gets 10 + 2*10 = 30, z -200 and index 2. The others become 0 and 1,
            // with 10 and 20 and z 0 and -100.
            WindowLayer layerController = obj.GetComponent<WindowLayer>();

            if (layerController != null)
            {
                for (int i = 0; i < TopUIObjects.Length; ++i)
                {
                    WindowLayer currTop = TopUIObjects[i];
                    RectTransform rect = currTop.WindowRoot;
                    UILayer uiLayer = currTop.uiLayer;
                    Vector3 position = rect.anchoredPosition3D;
                    int count = rect.parent.childCount;

                    if (currTop == layerController)
                    {
                        // count - 1 is the last index among the children of rect's parent. It
                        // matches the others only if the windows share that parent.
                        int layerID = LayerOffset + (count - 1) * SortingOrderDistance;

                        if (uiLayer != null)
                        {
                            uiLayer.Depth = layerID;
                        }

                        // Apply SubLayer.
                        foreach (UILayer sub in currTop.SubLayer)
                        {
                            sub.Depth = layerID + sub.OffsetDepth;
                        }

                        position.z = -LengthPerLayer * (count - 1);
                        rect.SetSiblingIndex(count - 1);

                        if (currTop.WindowCanvas != null)
                        {
                            currTop.WindowCanvas.sortingOrder = layerID;
                        }

                        currTop.OnChangeLayer.Invoke();
                    }

                    rect.anchoredPosition3D = position;
                }

                // For other layer.
                for (int i = 0; i < TopUIObjects.Length; ++i)
                {
                    WindowLayer currTop = TopUIObjects[i];
                    RectTransform rect = currTop.WindowRoot;
                    UILayer uiLayer = currTop.uiLayer;
                    Vector3 position = rect.anchoredPosition3D;
                    int count = rect.parent.childCount;

                    if (currTop != layerController)
                    {
                        int layerID = LayerOffset + rect.GetSiblingIndex() * SortingOrderDistance;

                        if (uiLayer != null)
                        {
                            uiLayer.Depth = layerID;
                        }

                        // Apply SubLayer.
                        foreach (UILayer sub in currTop.SubLayer)
                        {

                            sub.Depth = layerID + sub.OffsetDepth;
                        }

                        position.z = -LengthPerLayer * rect.GetSiblingIndex();

                        if (currTop.WindowCanvas != null)
                        {
                            currTop.WindowCanvas.sortingOrder = layerID;
                        }

                        currTop.OnChangeLayer.Invoke();
                    }

                    rect.anchoredPosition3D = position;
                }
            }
        }

        public void ObjectUpdate(GameObject obj)
        {
            WindowDragController controller = obj.GetComponent<WindowDragController>();

            // The own controller's start or drag call needs a WindowDragController. The
            // component-level OnDrag is raised even when none is found, but OnDragStart is not.
            if (controller != null)
            {
                if (controller.IsWindow)
                {
                    // For a window, the window-level scale controller repositions itself against
                    // its target. Otherwise the own controller scales this rect.
                    controller.WindowScaleControllerWindow.UpdateControllerPos(controller.WindowScaleControllerWindow.WindowScaleTarget);
                }
                else if (controller.WindowScaleController != null)
                {
                    controller.WindowScaleController.ScaleWindow(controller.GetComponent<RectTransform>());
                }


                if (!bFirstUpdate)
                {
                    controller.OnDrag();
                }
                else
                {
                    OnDragStart.Invoke();
                    controller.OnDragStart();
                }
            }

            if (!bFirstUpdate)
            {
                OnDrag.Invoke();
            }
        }

        void NoDockNoDeleteMouseUp(WindowDragController info)
        {
        }

        bool hint4_once;

        public bool DoDestroyObject(GameObject obj, Vector2 finalPos, out UIDrag.DestroyAnimationStyle destroyStyle, out float destroyTime)
        {
            // Always returns false, with no destroy animation and 0.5 s. Its effect is ending the
            // scale handling, raising OnDragEnd and clearing CurrentDrag.
            destroyStyle = UIDrag.DestroyAnimationStyle.None;
            destroyTime = 0.5f;

            // 1. Process drag scale.
            WindowDragController controller = obj.GetComponent<WindowDragController>();

            if (controller != null)
            {
                controller.OnDragEnd();
            }

            OnDragEnd.Invoke();

            CurrentDrag = null;

            return false;
        }

        void onDragStart(GameObject obj)
        {
            // The listed UIDrag events are cleared only when the dragged object is one of the
            // top-level windows.
            bool bModifyUIDrag = Contains(obj);

            if (bModifyUIDrag)
            {
                foreach (UIDrag dragEvents in DragEventsToClear)
                {
                    dragEvents.ClearEvent();
                }
            }
        }

        bool doClearUIDragSystem2;

        /// <summary>
        /// Active and Deactive toggle enabled, which ObjectFilter and ObjectModifier check. Unity
        /// also stops calling Update while the component is disabled.
        /// </summary>
        public void Active()
        {
            this.enabled = true;
        }

        public void Deactive()
        {
            this.enabled = false;
        }

        public bool ObjectFilter(GameObject obj)
        {
            // Rejects the drag when this controller is disabled, when there is no
            // WindowDragController, or when its own scale controller is inactive in the hierarchy.
            if (!this.enabled)
            {
                return false;
            }

            WindowDragController controller = obj.GetComponent<WindowDragController>();

            if (controller == null)
            {
                return false;
            }

            if (controller.WindowScaleController != null && !controller.WindowScaleController.gameObject.activeInHierarchy)
            {
                return false;
            }

            // Recorded before the events are cleared, so CurrentDrag is set even for objects
            // outside TopUIObjects.
            CurrentDrag = controller;
            onDragStart(obj);
            return true;
        }

        public void ObjectModifier(GameObject clone, GameObject orig)
        {
            if (!this.enabled)
            {
                CurrentDrag = null;
                return;
            }

            // Raises the clone, not orig, so the clone must carry the WindowLayer.
            SetWindowToTop(clone);

            // Set around this single call so the first update sends OnDragStart. Resetting it
            // afterwards makes later ObjectUpdate calls send OnDrag.
            bFirstUpdate = true;
            ObjectUpdate(clone);
            bFirstUpdate = false;
        }

        public void DropDownListObjectModifier(GameObject obj, float val)
        {
        }

        void Start()
        {

        }

        void Update()
        {

        }
    }
}
