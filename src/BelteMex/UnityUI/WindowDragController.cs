/*
 * A drag source that passes drag start, drag and end to up to two WindowScaleControllers: its own
 * one first, then the whole window's. Each one is skipped when null. WindowLayerController uses
 * IsWindow to choose which of the two receives position or scale updates during a drag.
 */
using UnityEngine;
using BelteMex.ProgramTool;

namespace BelteMex.UnityUI
{
    public class WindowDragController : UIDragObject
    {
        /// <summary>
        /// When true, WindowLayerController.ObjectUpdate calls WindowScaleControllerWindow without
        /// a null check, so that field must be assigned.
        /// </summary>
        [ObjectField("Is Window")]
        public bool IsWindow;

        [ObjectField("WinScale Ctrl")]
        /// <summary>
        /// WindowScaleController:屬於WindowDragController的WindowScaleController
        /// </summary>
        public WindowScaleController WindowScaleController;

        [ObjectField("WinScale Ctrl Window")]
        /// <summary>
        /// WindowScaleControllerWindow:屬於整個視窗的WindowScaleController
        /// 當這個欄位有資料，格式需為：
        /// WindowDragController(掛本Component的物件)
        ///     WindowScaleController(這個欄位設定之WindowScaleController)
        ///         WindowScaleController(這個欄位裡的WindowScaleController)
        /// </summary>
        public WindowScaleController WindowScaleControllerWindow;

        public void OnDragStart()
        {
            if (WindowScaleController != null)
            {
                WindowScaleController.OnDragStartProcess();
            }

            if (WindowScaleControllerWindow != null)
            {
                WindowScaleControllerWindow.OnDragStartProcess();
            }
        }

        public void OnDrag()
        {
            if (WindowScaleController != null)
            {
                WindowScaleController.OnDragProcess();
            }

            if (WindowScaleControllerWindow != null)
            {
                WindowScaleControllerWindow.OnDragProcess();
            }
        }

        public void OnDragEnd()
        {
            if (WindowScaleController != null)
            {
                WindowScaleController.OnDragEndProcess();
            }

            if (WindowScaleControllerWindow != null)
            {
                WindowScaleControllerWindow.OnDragEndProcess();
            }
        }


        /// <summary>
        /// This hides the virtual Start and Update inherited from UIDragObject rather than
        /// overriding them.
        /// </summary>
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
