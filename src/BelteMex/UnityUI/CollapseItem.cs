using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using BelteMex;
using SLua;

namespace BelteMex.UnityUI
{
    /// <summary>
    /// Class of collapse ui.
    /// </summary>
    [CustomLuaClass]
    public class CollapseItem : MonoBehaviour
    {
        /// <summary>
        /// Type of collapse. Horizontal or Vertical
        /// </summary>
        [System.Serializable]
        public enum CollapseType
        {
            /// <summary>
            /// The horizontal.
            /// </summary>
            Horizontal,
            /// <summary>
            /// The vertical.
            /// </summary>
            Vertical,
        }

        /// <summary>
        /// Type of dock.
        /// </summary>
        [System.Serializable]
        public enum DockType
        {
            /// <summary>
            /// The left.
            /// </summary>
            Left, 
            
            /// <summary>
            /// The left self.
            /// </summary>
            LeftSelf,

            /// <summary>
            /// The right.
            /// </summary>
            Right,

            /// <summary>
            /// The right self.
            /// </summary>
            RightSelf,

            /// <summary>
            /// The top.
            /// </summary>
            Top, 

            /// <summary>
            /// The top self.
            /// </summary>
            TopSelf,

            /// <summary>
            /// The bottom.
            /// </summary>
            Bottom,

            /// <summary>
            /// The bottom self.
            /// </summary>
            BottomSelf,

            /// <summary>
            /// None.
            /// </summary>
            None
        }

        /// <summary>
        /// The buttons.
        /// </summary>
        public Image[] Buttons;

        /// <summary>
        /// The type of the collapse.
        /// </summary>
        public CollapseType Type;

        /// <summary>
        /// The dock type value.
        /// </summary>
        public DockType DockTypeValue;

        /// <summary>
        /// The position of the base.
        /// </summary>
        public RectTransform BasePosition;

        /// <summary>
        /// The offset.
        /// </summary>
        public Vector2 Offset;

        /// <summary>
        /// The tween type of collapse.
        /// </summary>
        public Tween.TweenFunctionType CollapseTweenType = Tween.TweenFunctionType.easeInExpo;

        /// <summary>
        /// The tween type of show.
        /// </summary>
        public Tween.TweenFunctionType ShowTweenType = Tween.TweenFunctionType.easeInExpo;

        /// <summary>
        /// The size of the collapse view original.
        /// </summary>
        public float CollapseViewOriginalSize;

        /// <summary>
        /// The size of the complexed final.
        /// </summary>
        public float FinalCollapseViewOriginalSize
        {
            // When child items exist, the open size is the sum of their current sizes, so it
            // follows their state; e.g. two children of size 40 and 60 give 100 regardless of
            // CollapseViewOriginalSize.
            get
            {
                // Without children, the inspector value CollapseViewOriginalSize is the open size.
                if (ChildItem != null && ChildItem.Length > 0)
                {
                    float totalSize = 0;
                    foreach (var it in ChildItem)
                    {
                        totalSize += it.Size;
                    }
                    return totalSize;
                }
                else return CollapseViewOriginalSize;
            }
        }

        /// <summary>
        /// The collapse view.
        /// </summary>
        public Image CollapseView;

        /// <summary>
        /// The icon view.
        /// </summary>
        public Image IconView;

        /// <summary>
        /// The effect item.
        /// </summary>
        public CollapseItem EffectItem;

        /// <summary>
        /// The item of dock.
        /// </summary>
        public CollapseItem DockItem;

        /// <summary>
        /// The items that collapsed when open.
        /// </summary>
        public CollapseItem[] CollapsedWhenOpen;

        /// <summary>
        /// The root item.
        /// </summary>
        public CollapseItem RootItem;

        /// <summary>
        /// The parent item.
        /// </summary>
        public CollapseItem ParentItem;

        /// <summary>
        /// The child item.
        /// </summary>
        public CollapseItem[] ChildItem;

        /// <summary>
        /// The b collapsed.
        /// </summary>
        private bool bCollapsed;

        /// <summary>
        /// Do show or hide child when the folder does operation.
        /// </summary>
        public bool ShowChildOnShowing;

        /// <summary>
        /// Gets a value indicating whether this instance is animating.
        /// </summary>
        /// <value><c>true</c> if this instance is animating; otherwise, <c>false</c>.</value>
        public bool IsAnimating
        {
            get
            {
                return isAnimating;
            }
        }

        /// <summary>
        /// The is animating.
        /// </summary>
        private bool isAnimating;

        /// <summary>
        /// Do show or hide child when the folder does operation.
        /// </summary>
        public bool CloseChildOnShowing;

        /// <summary>
        /// The step count.
        /// </summary>
        public int StepCount = 10;

        /// <summary>
        /// Determine whether it is collapsed.
        /// </summary>
        public bool Collapsed
        {
            set
            {
                // Assigning the current value does nothing; a change made while an animation runs
                // is dropped by DoSwitchCollapse and the flag stays as it was.
                if (bCollapsed != value)
                {
                    DoSwitchCollapse(value, StepCount);
                }
            }

            get
            {
                return bCollapsed;
            }
        }

        /// <summary>
        /// The collapsed on start.
        /// </summary>
        public bool CollapsedOnStart = true;

        /// <summary>
        /// The event of on start of animation.
        /// </summary>
        public UnityEvent OnStartOfAnimation;

        /// <summary>
        /// The event of on end of animation.
        /// </summary>
        public UnityEvent OnEndOfAnimation;

        /// <summary>
        /// Sets the collapsed.
        /// </summary>
        /// <param name="value">If set to <c>true</c> value.</param>
        public void SetCollapsed(bool value, int stepCount)
        {
            // Same rule as the Collapsed setter but with a caller-chosen number of animation
            // steps; 1 makes the change happen in a single step.
            if (bCollapsed != value)
            {
                DoSwitchCollapse(value, stepCount);
            }
        }

        /// <summary>
        /// The event of on awake.
        /// </summary>
        public UnityEvent AwakeAction;

        /// <summary>
        /// Calculates the size.
        /// </summary>
        /// <param name="collapsed">If set to <c>true</c> collapsed.</param>
        public void CalculateSize(bool collapsed)
        {
            // A collapsed view gets zero length along the collapse axis; the other axis is kept
            // unchanged.
            switch (Type)
            {
                case (CollapseType.Horizontal):
                    {
                        CollapseView.rectTransform.sizeDelta = new Vector2(collapsed ? 0 : FinalCollapseViewOriginalSize, CollapseView.rectTransform.sizeDelta.y);
                        break;
                    }
                case (CollapseType.Vertical):
                    {
                        CollapseView.rectTransform.sizeDelta = new Vector2(CollapseView.rectTransform.sizeDelta.x, collapsed ? 0 : FinalCollapseViewOriginalSize);
                        break;
                    }
            }
        }

        /// <summary>
        /// Gets size.
        /// </summary>
        /// <value>The size value.</value>
        public float Size
        {
            get
            {
                // Size counts the icon as well as the collapse view, so a collapsed item still
                // takes up the icon's length when docking.
                switch (Type)
                {
                    case (CollapseType.Horizontal):
                        {
                            return CollapseView.rectTransform.sizeDelta.x + IconView.rectTransform.sizeDelta.x;
                        }
                    case (CollapseType.Vertical):
                        {
                            return CollapseView.rectTransform.sizeDelta.y + IconView.rectTransform.sizeDelta.y;
                        }
                }
                return 0;
            }
        }



        /// <summary>
        /// Switchs the collapsed.
        /// </summary>
        public void SwitchCollapse()
        {
            Collapsed = !Collapsed;
        }

        /// <summary>
        /// Raises the switch collapsed event.
        /// </summary>
        /// <param name="val">If set to <c>true</c> value.</param>
        private bool DoSwitchCollapse(bool val, int stepCount)
        {
            // Only one animation at a time; the return value tells whether the switch was
            // accepted.
            if (!isAnimating)
            {
                isAnimating = true;
                // The flag is set before the animation starts, so Collapsed already reports the
                // target state while animating.
                bCollapsed = val;

                OnStartOfAnimation.Invoke();

                // Child handling runs only when opening; if both flags are set every child is
                // first opened and then closed again.
                if (!val)
                {
                    if (ShowChildOnShowing)
                    {
                        foreach (var it in ChildItem)
                        {
                            // ChildItem must be non-null here whenever either flag is set, or the
                            // loop throws.
                            it.SetCollapsed(false, 1);
                        }
                    }
                    if (CloseChildOnShowing)
                    {
                        foreach (var it in ChildItem)
                        {
                            it.SetCollapsed(true, 1);
                        }
                    }
                }

                StartCoroutine(SwitchCollapseCo(val, stepCount));

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Updates from dock.
        /// </summary>
        /// <param name="updateRoot">If set to <c>true</c> the root item is updated.</param>
        public void UpdateFromDock(bool updateRoot)
        {
            // With a root item, the whole layout is recomputed starting from the root instead of
            // from this item.
            if (RootItem != null && updateRoot)
            {
                RootItem.UpdateFromDock(false);
            }
            else
            {
                // The plain sides offset by the dock item's size, the Self variants by this item's
                // own size; e.g. DockItem at (100,0) with Size 30 and zero Offset gives (130,0)
                // for RightSelf.
                switch (DockTypeValue)
                {
                    case DockType.Left:
                        {
                            // DockItem and BasePosition must be assigned whenever this branch
                            // runs, including DockType.None.
                            BasePosition.anchoredPosition = DockItem.BasePosition.anchoredPosition - new Vector2(DockItem.Size, 0) + Offset;
                            break;
                        }
                    case DockType.Right:
                        {
                            BasePosition.anchoredPosition = DockItem.BasePosition.anchoredPosition + new Vector2(DockItem.Size, 0) + Offset;
                            break;
                        }
                    case DockType.Top:
                        {
                            BasePosition.anchoredPosition = DockItem.BasePosition.anchoredPosition + new Vector2(0, DockItem.Size) + Offset;
                            break;
                        }
                    case DockType.Bottom:
                        {
                            BasePosition.anchoredPosition = DockItem.BasePosition.anchoredPosition - new Vector2(0, DockItem.Size) + Offset;
                            break;
                        }
                    case DockType.LeftSelf:
                        {
                            BasePosition.anchoredPosition = DockItem.BasePosition.anchoredPosition - new Vector2(Size, 0) + Offset;
                            break;
                        }
                    case DockType.RightSelf:
                        {
                            BasePosition.anchoredPosition = DockItem.BasePosition.anchoredPosition + new Vector2(Size, 0) + Offset;
                            break;
                        }
                    case DockType.TopSelf:
                        {
                            BasePosition.anchoredPosition = DockItem.BasePosition.anchoredPosition + new Vector2(0, Size) + Offset;
                            break;
                        }
                    case DockType.BottomSelf:
                        {
                            BasePosition.anchoredPosition = DockItem.BasePosition.anchoredPosition - new Vector2(0, Size) + Offset;
                            break;
                        }
                    case DockType.None:
                        {
                            BasePosition.anchoredPosition = DockItem.BasePosition.anchoredPosition + Offset;
                            break;
                        }
                }
                // The effect item is moved after this item so it docks against the new position.
                if (EffectItem != null)
                {
                    EffectItem.UpdateFromDock(false);
                }
            }
            // Changes propagate upward: the parent recomputes its size, which sums the children,
            // and then re-docks from its root.
            if (ParentItem != null)
            {
                ParentItem.CalculateSize(ParentItem.bCollapsed);
                ParentItem.UpdateFromDock(true);
            }
        }

        /// <summary>
        /// Scales the size of the mask.
        /// </summary>
        /// <param name="scale">Scale.</param>
        private void ScaleMaskSize(float scale)
        {
            // Only items still marked open are scaled; once bCollapsed is true the mask keeps its
            // last size.
            if (!bCollapsed)
            {
                var sz = CollapseView.rectTransform.sizeDelta;
                switch (Type)
                {
                    case CollapseType.Horizontal:
                        {
                            sz.x = (FinalCollapseViewOriginalSize * scale);
                            break;
                        }
                    case CollapseType.Vertical:
                        {
                            sz.y = (FinalCollapseViewOriginalSize * scale);
                            break;
                        }
                }
                CollapseView.rectTransform.sizeDelta = sz;
            }
        }

        /// <summary>
        /// Updates the ui.
        /// </summary>
        /// <param name="val">If set to <c>true</c> value.</param>
        /// <param name="t">T.</param>
        private void UpdateUI(bool val, float t)
        {

        }

        /// <summary>
        /// Switchs the collapse.
        /// </summary>
        /// <returns>The collapse.</returns>
        /// <param name="val">If set to <c>true</c> value.</param>
        IEnumerator SwitchCollapseCo(bool val, int stepCount)
        {
            // Buttons stop receiving raycasts during the animation so clicks cannot start a second
            // switch mid-way.
            if (Buttons != null)
                foreach (var img in Buttons)
                {
                    img.raycastTarget = false;
                }

            var func = Tween.TweenFunction.GetEasingFunction(val ? CollapseTweenType : ShowTweenType);
            for (int i = 1; i <= stepCount; ++i)
            {
                // Eased progress for step i of stepCount; e.g. 10 steps sample 0.1, 0.2, … 1.0, so
                // the last step always reaches the full size.
                float t = func(0.0f, 1.0f, i * 1f / stepCount);
                // Collapsing runs the same curve backwards, ending at size 0.
                if (val) t = 1.0f - t;
                var sz = CollapseView.rectTransform.sizeDelta;
                switch (Type)
                {
                    case (CollapseType.Horizontal):
                        {
                            sz.x = (FinalCollapseViewOriginalSize * t);
                            break;
                        }
                    case (CollapseType.Vertical):
                        {
                            sz.y = (FinalCollapseViewOriginalSize * t);
                            break;
                        }
                }
                CollapseView.rectTransform.sizeDelta = sz;
                // While opening an item that has a root, the items in CollapsedWhenOpen shrink in
                // step with it.
                if (RootItem != null && !val)
                {
                    foreach (var it in CollapsedWhenOpen)
                    {
                        it.ScaleMaskSize(1 - t);
                    }
                }
                
                // Re-docking every step keeps neighbouring items attached while the size changes.
                UpdateFromDock(true);

                if (i != stepCount)
                {
                    // No wait after the last step, so end events fire in the same frame as the
                    // final size.
                    yield return new WaitForSeconds(0.02f * Time.timeScale);
                }
            }
            
            // The shrunk items are marked collapsed only after the animation, which also stops
            // further ScaleMaskSize calls on them.
            if (RootItem != null && !val)
                foreach (var it in CollapsedWhenOpen)
                {
                    it.bCollapsed = true;
                }

            OnEndOfAnimation.Invoke();

            // End events of the items in CollapsedWhenOpen are raised on every switch, opening or
            // closing.
            foreach (var it in CollapsedWhenOpen)
            {
                it.OnEndOfAnimation.Invoke();
            }

            if (Buttons != null)
                foreach (var img in Buttons)
                {
                    img.raycastTarget = true;
                }

            isAnimating = false;
        }

        /// <summary>
        /// Awake this instance.
        /// </summary>
        void Awake()
        {
            // The start state is set in Awake without animating, so other scripts see it from
            // their Start.
            bCollapsed = CollapsedOnStart;

            AwakeAction.Invoke();
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start()
        {
            // Items with children skip initial sizing here; a child's Start resizes the parent
            // through UpdateFromDock.
            if (ChildItem == null || ChildItem.Length <= 0)
            {
                CalculateSize(bCollapsed);
                UpdateFromDock(true);
            }
        }
    }
}
