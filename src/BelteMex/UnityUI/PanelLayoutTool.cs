using UnityEngine;

namespace BelteMex.UnityUI
{
    /// <summary>
    /// Panel layout tool.
    /// </summary>
    public class PanelLayoutTool : MonoBehaviour
    {
        /// <summary>
        /// To layout type.
        /// </summary>
        public enum LayoutType
        {
            /// <summary>
            /// Layout vertical from bottom.
            /// </summary>
            VerticalBottom,

            /// <summary>
            /// Layout vertical from top.
            /// </summary>
            VerticalTop,

            /// <summary>
            /// Layout horizontal from left.
            /// </summary>
            HorizontalLeft,

            /// <summary>
            /// Layout horizontal from right.
            /// </summary>
            HorizontalRight
        }

        /// <summary>
        /// The type of layout.
        /// </summary>
        public LayoutType Type;

        /// <summary>
        /// The button list.
        /// </summary>
        public RectTransform[] ButtonList;

        /// <summary>
        /// The space.
        /// </summary>
        public float Space = 22f;

        /// <summary>
        /// The egde space.
        /// </summary>
        public float EndSpace;

        /// <summary>
        /// The height of the button.
        /// </summary>
        public float ButtonHeight = 128f;

        /// <summary>
        /// The width of the button.
        /// </summary>
        public float ButtonWidth = 128f;

        /// <summary>
        /// The auto fit size target.
        /// </summary>
        public RectTransform[] AutoFitSizeTarget;

        /// <summary>
        /// The auto fit size collapse item.
        /// </summary>
        public CollapseItem AutoFitSizeCollapseItem;

        /// <summary>
        /// The base space.
        /// </summary>
        public float BaseSpace;
        
        /// <summary>
        /// The UI list.
        /// </summary>
        public RectTransform UI_List;

        /// <summary>
        /// Whether do fit the size of the target is to layout.
        /// </summary>
        public bool AutoFitSize;

        /// <summary>
        /// The auto load root.
        /// </summary>
        public RectTransform AutoLoadRoot;

        /// <summary>
        /// The ignore names.
        /// </summary>
        public string[] IgnoreNames;
    }
}
