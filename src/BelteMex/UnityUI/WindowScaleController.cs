/*
 * Lets the user resize and move a UI window by dragging handles, and keeps a second set of corner
 * handles and a mirror panel (the Level2 fields) lined up with it. ScaleWindow turns a handle's
 * position into a new localScale and anchoredPosition for WindowScaleTarget. UpdateControllerPos
 * then clamps the window to the screen bounds and lays out around it the corner handles, their
 * copies, the top bar, TopBarObject and the inset group. OnStartPopupWindow, OnUpdatePopupWindow
 * and OnCompletePopupWindow are registered by name on a WindowPopup in Awake. Between start and
 * complete they switch the layout into an animation mode, carried in scaleAsWindow, onScale,
 * isOnShow, StartPopupScale and TargetScale, and block raycasts until the animation completes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SLua;

namespace BelteMex.UnityUI
{
    [CustomLuaClass(Inclusive = true)]
    public class WindowScaleController : MonoBehaviour 
    {
        /// <summary>
        /// The window every handle resizes and moves; ScaleWindow writes its localScale and
        /// anchoredPosition.
        /// </summary>
        [DoToLua]
        public RectTransform WindowScaleTarget;

        /// <summary>
        /// Corner handles that UpdateControllerPos places on the window's scaled corners;
        /// ScaleWindow keeps them in a rectangle when one of them is dragged.
        /// </summary>
        public RectTransform LeftTop;
        public RectTransform RightTop;
        public RectTransform LeftBottom;
        public RectTransform RightBottom;

        /// <summary>
        /// Takes WindowScaleTarget's scale and position; Awake searches its parent's children for
        /// the WindowPopup.
        /// </summary>
        [DoToLua]
        public RectTransform ScaleTargetLevel2;

        /// <summary>
        /// Copies of the corner handles that sit on the same corners and, while scaleAsWindow is
        /// set, scale along with the popup animation.
        /// </summary>
        public RectTransform LeftTopLevel2;
        public RectTransform RightTopLevel2;
        public RectTransform LeftBottomLevel2;
        public RectTransform RightBottomLevel2;

        /// <summary>
        /// Inset from its parent by ScaleGroupBorder on every side, with the inset divided by the
        /// panel scale.
        /// </summary>
        public RectTransform ScaleGroup;
        /// <summary>
        /// Its y scale is set to the inverse of the panel's y scale, clamped to 0–8.
        /// </summary>
        public RectTransform TopBar;
        public RectTransform TopBarObject;
        /// <summary>
        /// Bounds for the window centre, widened on each side by WindowPosLimitScale times the
        /// window's scaled size; with the defaults, a 400-wide window at scale 1 may centre
        /// anywhere from -1140 to 1140 in x.
        /// </summary>
        public Vector2 WindowMinPos = new Vector2(-960, -540);
        public Vector2 WindowMaxPos = new Vector2(960, 540);
        public Vector2 WindowPosLimitScale = new Vector2(0.45f, 0.45f);
        public float ScaleGroupBorder = 40;
        public float ScaleMax = 4f;
        public float ScaleMin = 0.2f;
        /// <summary>
        /// Start divides this object's anchored position by this value to get startPosition; for
        /// example, (200, 150) with StartScale 2 gives (100, 75).
        /// </summary>
        public float StartScale = 1f;
        public UIDrag UIDragSystem;
        /// <summary>
        /// UpdateControllerPos lays out nothing unless this is true.
        /// </summary>
        public bool ControllerOutOfWindow = false;
        public Button CloseButton;
        /// <summary>
        /// Local position the close button takes under whichever top-right handle it is moved to.
        /// </summary>
        public Vector2 CloseButtonOffset = new Vector2(0, 80);
        /// <summary>
        /// When true, Awake registers this component's popup methods on the WindowPopup.
        /// </summary>
        public bool FixWindowPopupEvent = true;

        /// <summary>
        /// Set from OnStartPopupWindow until OnCompletePopupWindow(true); while set, the Level2
        /// corner copies scale relative to the animation instead of staying at 1.
        /// </summary>
        bool scaleAsWindow = false;

        /// <summary>
        /// Chooses how ScaleWindow links width and height: FixedXScale derives both from horizontal
        /// motion, FixedYScale from vertical motion, and Free scales each axis on its own.
        /// </summary>
        public enum WindowScaleType
        {
            FixedXScale,
            FixedYScale,
            Free
        }

        public WindowScaleType ScaleType = WindowScaleType.FixedXScale;
        
        public UnityEvent OnDragStart;
        public UnityEvent OnDrag;
        public UnityEvent OnDragEnd;
        /// <summary>
        /// Rest position that ScaleWindow measures each inner-handle drag step from and snaps the
        /// handle back to.
        /// </summary>
        Vector2 startPosition;
        /// <summary>
        /// TopBarObject's starting x, multiplied by its compensating scale on every layout pass.
        /// </summary>
        float TopBarObject_StartX;
        /// <summary>
        /// Taken from this object's grandparent and disabled for the length of a popup animation,
        /// so the canvas receives no UI raycasts until it completes.
        /// </summary>
        GraphicRaycaster graphicRaycaster;

        void Awake()
        {
            if (FixWindowPopupEvent)
            {
                // Searches under ScaleTargetLevel2's parent, so ScaleTargetLevel2 must be assigned
                // whenever FixWindowPopupEvent is true.
                BelteMex.UI.WindowPopup windowPopup = ScaleTargetLevel2.parent.GetComponentInChildren<BelteMex.UI.WindowPopup>();
                if (windowPopup != null)
                {
                    // Each callback is given as this component plus a method name string, so these
                    // strings must match the method names declared below.
                    windowPopup.OnCompleteInfo.Notify = this;
                    windowPopup.OnCompleteInfo.TargetBehaviour = this;
                    windowPopup.OnCompleteInfo.TargetMethod = "OnCompletePopupWindow";

                    windowPopup.OnStartInfo.Notify = this;
                    windowPopup.OnStartInfo.TargetBehaviour = this;
                    windowPopup.OnStartInfo.TargetMethod = "OnStartPopupWindow";

                    windowPopup.OnUpdateInfo.Notify = this;
                    windowPopup.OnUpdateInfo.TargetBehaviour = this;
                    windowPopup.OnUpdateInfo.TargetMethod = "OnUpdatePopupWindow";
                }
            }

            // Falls back to the first Button under RightTop, then under RightTopLevel2; both popup
            // methods move this button, so one must be found.
            if (CloseButton == null)
            {
                CloseButton = RightTop.GetComponentInChildren<Button>();
            }
            if (CloseButton == null)
            {
                CloseButton = RightTopLevel2.GetComponentInChildren<Button>();
            }

            // Both limits are forced into 0.25–4, so a configured ScaleMin of 0.1 becomes 0.25;
            // ScaleMax is then raised to ScaleMin if it ended up below it.
            ScaleMin = Mathf.Clamp(ScaleMin, 0.25f, 4f);
            ScaleMax = Mathf.Clamp(ScaleMax, 0.25f, 4f);
            if (ScaleMax < ScaleMin)
            {
                ScaleMax = ScaleMin;
            }

            // This object must have a grandparent holding a GraphicRaycaster, since the popup
            // methods use it directly.
            graphicRaycaster = transform.parent.parent.GetComponent<GraphicRaycaster>();
        }

        void Start()
        {
            if (TopBarObject != null)
            {
                // Captured before the first layout pass, which rescales and moves TopBarObject.
                TopBarObject_StartX = TopBarObject.anchoredPosition.x;
            }

            // The OnCompletePopupWindow(false) call that follows hides the handle graphics, parks
            // the close button on RightTop and runs the first layout.
            startPosition = GetComponent<RectTransform>().anchoredPosition / StartScale;

            //init level
            OnCompletePopupWindow(false);

        }

        public void OnDragStartProcess()
        {
            OnDragStart.Invoke();
        }

        /// <summary>
        /// Lays out the handles, then zeroes the window's z so its anchored depth stays at 0
        /// whatever the layout left there.
        /// </summary>
        void updateDataProcess()
        {
            UpdateControllerPos(WindowScaleTarget);
            Vector3 screenPos = WindowScaleTarget.anchoredPosition3D;
            WindowScaleTarget.anchoredPosition3D = new Vector3(screenPos.x, screenPos.y, 0);
        }

        public void OnDragProcess()
        {
            // While a popup animation runs (onScale), layout is left to OnUpdatePopupWindow; the
            // OnDrag event still fires.
            if (!onScale) updateDataProcess();

            OnDrag.Invoke();
        }

        public void OnDragEndProcess()
        {
            OnDragEnd.Invoke();
        }

        /// <summary>
        /// Changes one axis only; ScaleWindow uses SetX and SetY to drag a corner's neighbours
        /// along with it.
        /// </summary>
        void SetX(RectTransform rt,float x)
        {
            rt.anchoredPosition = new Vector2(x, rt.anchoredPosition.y);
        }

        void SetY(RectTransform rt,float y)
        {
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, y);
        }

        /// <summary>
        /// Direction of the running popup animation: true while showing, false while hiding.
        /// </summary>
        bool isOnShow = false;
        /// <summary>
        /// Window scale when the animation began; scaling of the corner copies while hiding is
        /// relative to it.
        /// </summary>
        Vector3 StartPopupScale;
        /// <summary>
        /// Scale the window ends at when showing; the copies, top bar, TopBarObject and ScaleGroup
        /// divide by it while showing.
        /// </summary>
        Vector3 TargetScale;
        int c;
        /// <summary>
        /// True between OnStartPopupWindow and OnCompletePopupWindow; it switches the top bar,
        /// TopBarObject and ScaleGroup to TargetScale-based compensation and makes OnDragProcess
        /// skip layout.
        /// </summary>
        bool onScale = false;

        public void OnStartPopupWindow(bool onShow,Vector3 targetScale)
        {
            // Blocks UI raycasts until OnCompletePopupWindow turns them back on.
            graphicRaycaster.enabled = false;

            // The same nine objects that OnCompletePopupWindow toggles; unassigned entries are
            // skipped.
            RectTransform[] objs = new RectTransform[9]{
                            LeftTop,RightTop,LeftBottom,RightBottom,
                            LeftTopLevel2,RightTopLevel2,LeftBottomLevel2,RightBottomLevel2,
                            ScaleTargetLevel2
                        };
            foreach (RectTransform rt in objs)
            {
                if (rt == null) continue;
                foreach (Graphic g in rt.GetComponentsInChildren<Graphic>())
                {
                    WindowDragController wdc = g.GetComponent<WindowDragController>();
                    // Graphics whose WindowDragController is not Dragable are left untouched, here
                    // and in OnCompletePopupWindow.
                    if (wdc != null && wdc.Dragable == false)
                    {
                        continue;
                    }

                    g.enabled = true;
                }
            }

            // Parents the close button to the Level2 top-right copy so it inherits that copy's
            // animation scale; setting transform.parent keeps the world position, so the local
            // position and scale are reset right after.
            CloseButton.transform.parent = RightTopLevel2;
            CloseButton.transform.localPosition = new Vector3(CloseButtonOffset.x, CloseButtonOffset.y, 0);
            CloseButton.transform.localScale = new Vector3(1, 1, 1);

            scaleAsWindow = true;
            // Recorded before any layout pass, so scaling of the copies while hiding starts at
            // exactly 1.
            StartPopupScale = WindowScaleTarget.localScale;

            TargetScale = targetScale;
            isOnShow = onShow;
            onScale = true;

            // Lays out once at once so the new mode applies without waiting for an update call.
            OnUpdatePopupWindow();
        }

        public void OnCompletePopupWindow(bool onShow)
        {
            RectTransform[] objs = new RectTransform[9]{
                            LeftTop,RightTop,LeftBottom,RightBottom,
                            LeftTopLevel2,RightTopLevel2,LeftBottomLevel2,RightBottomLevel2,
                            ScaleTargetLevel2
                        };
            // Only a finished show leaves animation scaling; after a hide, scaleAsWindow stays set
            // while the graphics below are disabled.
            if (onShow) scaleAsWindow = false;

            foreach (RectTransform rt in objs)
            {
                if (rt == null) continue;
                foreach (Graphic g in rt.GetComponentsInChildren<Graphic>())
                {
                    WindowDragController wdc = g.GetComponent<WindowDragController>();
                    if (wdc != null && wdc.Dragable == false)
                    {
                        continue;
                    }

                    // Graphics stay visible after a show and are hidden after a hide, and also at
                    // Start, which passes false.
                    g.enabled = onShow;
                }
            }

            CloseButton.transform.parent = RightTop;
            CloseButton.transform.localPosition = new Vector3(CloseButtonOffset.x, CloseButtonOffset.y, 0);
            CloseButton.transform.localScale = new Vector3(1, 1, 1);

            // Cleared before updateDataProcess so the final layout uses panel-based compensation
            // rather than TargetScale.
            onScale = false;
            updateDataProcess();

            graphicRaycaster.enabled = true;
        }

        /// <summary>
        /// Does the same layout as updateDataProcess but ignores onScale, so it still runs while
        /// the animation is in progress.
        /// </summary>
        public void OnUpdatePopupWindow()
        {
            UpdateControllerPos(WindowScaleTarget);
            Vector3 screenPos = WindowScaleTarget.anchoredPosition3D;
            WindowScaleTarget.anchoredPosition3D = new Vector3(screenPos.x, screenPos.y, 0);
        }
        /// <summary>
        /// Places obj on the corner that pos marks and sets its scale. pos's position minus add is
        /// the window corner, and adding add times obj's scale restores the inward offset in
        /// proportion: a copy at scale 0.5 with add (20, -20) sits at the corner plus (10, -10). A
        /// panel instead copies pos's position and the window's scale.
        /// </summary>
        void setObjPosScale(RectTransform obj,RectTransform pos, Vector2 add, bool scale, bool isPanel)
        {
            if (obj != null)
            {
                if (scale)
                {
                    if (isPanel)
                    {
                        obj.localScale = WindowScaleTarget.localScale;
                    }
                    else
                    {
                        if (isOnShow)
                        {
                            // A zero component in the reference scale gives obj scale 0 instead of
                            // dividing by zero.
                            if (TargetScale.x == 0 || TargetScale.y == 0 || TargetScale.z == 0)
                            {
                                obj.localScale = new Vector3(0, 0, 0);
                            }
                            else
                            {
                                // While showing, copies scale by the current window scale over the
                                // final one: a window at 0.5 with a target of 1 gives 0.5, which
                                // reaches 1 as the window reaches its target.
                                obj.localScale = new Vector3(WindowScaleTarget.localScale.x / TargetScale.x,
                                    WindowScaleTarget.localScale.y / TargetScale.y,
                                    WindowScaleTarget.localScale.z / TargetScale.z);
                            }
                        }
                        else
                        {
                            if (StartPopupScale.x == 0 || StartPopupScale.y == 0 || StartPopupScale.z == 0)
                            {
                                obj.localScale = new Vector3(0, 0, 0);
                            }
                            else
                            {
                                // While hiding, copies scale relative to the scale at the start: a
                                // start of 1 and a window now at 0.3 give 0.3.
                                obj.localScale = new Vector3(WindowScaleTarget.localScale.x / StartPopupScale.x,
                                    WindowScaleTarget.localScale.y / StartPopupScale.y,
                                    WindowScaleTarget.localScale.z / StartPopupScale.z);
                            }
                        }
                    }
                }
                else
                {
                    // Outside animation mode the copies keep unit scale.
                    obj.localScale = new Vector3(1, 1, 1);
                }

                if (isPanel)
                {
                   obj.anchoredPosition = pos.anchoredPosition;
                }
                else
                {
                    obj.anchoredPosition = pos.anchoredPosition - add + new Vector2(add.x * obj.localScale.x, add.y * obj.localScale.y);
                }
            }
        }

        /// <summary>
        /// 更新控制球位置
        /// </summary>
        [DoToLua]
        public void UpdateControllerPos(RectTransform window)
        {
            if (ControllerOutOfWindow)
            {
                Vector2 pos = WindowScaleTarget.anchoredPosition;
                // The window centre may pass the screen bounds by WindowPosLimitScale of its
                // scaled size on each axis, so part of the window can leave the screen.
                float posLimitX = WindowScaleTarget.sizeDelta.x * WindowScaleTarget.localScale.x * WindowPosLimitScale.x;
                float posLimitY = WindowScaleTarget.sizeDelta.y * WindowScaleTarget.localScale.y * WindowPosLimitScale.y;
                pos = new Vector2(Mathf.Clamp(pos.x, WindowMinPos.x - posLimitX, WindowMaxPos.x + posLimitX), Mathf.Clamp(pos.y, WindowMinPos.y - posLimitY, WindowMaxPos.y + posLimitY));
                // The clamp always acts on WindowScaleTarget, whatever window is passed; the
                // corners below follow window.
                WindowScaleTarget.anchoredPosition = pos;

                RectTransform rt = window;
                // halfSize is half of the window's scaled size. Adding it to the window centre gives
                // each corner.
                Vector2 halfSize = Vector2.Scale(rt.sizeDelta, new Vector2(rt.localScale.x, rt.localScale.y)) / 2f;
                pos = rt.anchoredPosition;

                // Each offset moves a handle inward by half its own size so its outer corner meets
                // the window corner: for a 400×300 window at scale 1 centred at the origin and a
                // 40×40 LeftTop handle, (-200, 150) + (20, -20) gives (-180, 130).
                Vector2 addLT = new Vector2(LeftTop.sizeDelta.x, -LeftTop.sizeDelta.y) / 2;
                Vector2 addRT = new Vector2(-RightTop.sizeDelta.x, -RightTop.sizeDelta.y) / 2;
                Vector2 addLB = new Vector2(LeftBottom.sizeDelta.x, LeftBottom.sizeDelta.y) / 2;
                Vector2 addRB = new Vector2(-RightBottom.sizeDelta.x, RightBottom.sizeDelta.y) / 2;

                LeftTop.anchoredPosition = new Vector2(pos.x - halfSize.x, pos.y + halfSize.y) + addLT;
                RightTop.anchoredPosition = new Vector2(pos.x + halfSize.x, pos.y + halfSize.y) + addRT;
                LeftBottom.anchoredPosition = new Vector2(pos.x - halfSize.x, pos.y - halfSize.y) + addLB;
                RightBottom.anchoredPosition = new Vector2(pos.x + halfSize.x, pos.y - halfSize.y) + addRB;
                
                // Copies take the same corners and inward offsets and are scaled only in animation
                // mode; ScaleTargetLevel2 always takes the window's scale and position.
                setObjPosScale(LeftTopLevel2   ,LeftTop     ,addLT  ,scaleAsWindow   ,false);
                setObjPosScale(RightTopLevel2  ,RightTop    ,addRT  ,scaleAsWindow   ,false);
                setObjPosScale(LeftBottomLevel2,LeftBottom  ,addLB  ,scaleAsWindow   ,false);
                setObjPosScale(RightBottomLevel2,RightBottom    ,addRB  ,scaleAsWindow    ,false);
                setObjPosScale(ScaleTargetLevel2, WindowScaleTarget, new Vector2(0, 0), true, true);

                if (TopBar != null)
                {
                    if (!onScale)
                    {
                        // Counter-scales the bar by the inverse of the panel's y scale, clamped at
                        // 8, so panel scale 0.1 gives 8 rather than 10; a zero panel scale
                        // collapses the bar.
                        if (ScaleTargetLevel2.localScale.y == 0)
                        {
                            TopBar.localScale = new Vector3(1, 0, 1);
                        }
                        else
                        {
                            TopBar.localScale = new Vector3(1, Mathf.Clamp((1 / ScaleTargetLevel2.localScale.y), 0, 8), 1);
                        }
                    }
                    else
                    {
                        // While showing, the compensation uses the final scale; while hiding, the
                        // bar keeps whatever scale it last had.
                        if (isOnShow)
                        {
                            TopBar.localScale = new Vector3(1, 1 / TargetScale.y, 1);
                        }
                    }
                }

                if (TopBarObject != null)
                {
                    Vector3 scale;
                    if (!onScale)
                    {
                        // A zero y panel scale gives TopBarObject zero scale instead of an
                        // inverse.
                        if(ScaleTargetLevel2.localScale.y == 0)
                        {
                            scale = new Vector3(0, 0, 1);
                        }
                        else
                        {
                            scale = new Vector3(Mathf.Clamp((1 / ScaleTargetLevel2.localScale.x), 0, 8),
                            Mathf.Clamp((1 / ScaleTargetLevel2.localScale.y), 0, 8), 1);
                        }

                        TopBarObject.localScale = scale;
                        // The x offset grows by the same factor: a start x of 100 at panel scale
                        // 0.5 gives scale 2 and x 200.
                        TopBarObject.anchoredPosition = new Vector2(TopBarObject_StartX * scale.x, TopBarObject.anchoredPosition.y);
                    }
                    else
                    {
                        if (isOnShow)
                        {
                            scale = new Vector3(1 / TargetScale.x, 1 / TargetScale.y, 1);
                            TopBarObject.localScale = scale;
                            TopBarObject.anchoredPosition = new Vector2(TopBarObject_StartX * scale.x, TopBarObject.anchoredPosition.y);
                        }
                    }
                }

                if (ScaleGroup != null)
                {
                    // offsetY is 0 here, so the top inset equals the other three.
                    float offsetY = 0;

                    if (!onScale)
                    {
                        // The border is divided by the panel scale so that it stays
                        // ScaleGroupBorder units on screen. During a show animation it is
                        // divided by TargetScale.y, the scale the window ends at, instead.
                        ScaleGroup.offsetMin = new Vector2(ScaleGroupBorder, ScaleGroupBorder) * Mathf.Clamp((1 / ScaleTargetLevel2.localScale.y), 0, 8);
                        // Example: border 40 at panel scale 0.5 gives offsetMin (80, 80) and
                        // offsetMax (-80, -80).
                        ScaleGroup.offsetMax = new Vector2(-ScaleGroupBorder, -ScaleGroupBorder - offsetY) * Mathf.Clamp((1 / ScaleTargetLevel2.localScale.y), 0, 8);
                    }
                    else
                    {
                        if (isOnShow)
                        {
                            ScaleGroup.offsetMin = new Vector2(ScaleGroupBorder, ScaleGroupBorder) / TargetScale.y;
                            ScaleGroup.offsetMax = new Vector2(-ScaleGroupBorder, -ScaleGroupBorder - offsetY) / TargetScale.y;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns a dragged handle's current position into a new window scale and position. A handle
        /// parented to the window is treated as the inner scale handle; any other handle is treated
        /// as a corner.
        /// </summary>
        public void ScaleWindow(RectTransform controller)
        {
            RectTransform current = controller;
            RectTransform target = WindowScaleTarget;
            RectTransform parent = controller.parent.GetComponent<RectTransform>();
            Vector2 startPos = startPosition;
            Vector2 startSign;
            float scaleWidth = 1;
            float scaleHeight = 1;
            // The sign of startPosition on each axis decides which window edge stays fixed: the
            // one on the opposite side.
            startSign.x = startPos.x >= 0 ? 1 : -1;
            startSign.y = startPos.y >= 0 ? 1 : -1;
            if (parent == target)
            {
                if (ScaleType == WindowScaleType.FixedXScale)
                {
                    // The handle's offset from rest, divided by twice its rest distance from the
                    // centre, gives the factor: rest x 100 dragged to 150 gives 1 + 50/200 = 1.25,
                    // and rest x -100 dragged to -150 gives the same.
                    scaleWidth = 1f + (current.anchoredPosition.x - startPos.x) / (2f * startPos.x);
                    scaleWidth = Mathf.Clamp(scaleWidth, ScaleMin, ScaleMax);
                    scaleHeight = scaleWidth;
                }
                else if (ScaleType == WindowScaleType.FixedYScale)
                {

                    scaleHeight = 1 + (current.anchoredPosition.y - startPos.y) / (2f * startPos.y);
                    scaleHeight = Mathf.Clamp(scaleHeight, ScaleMin, ScaleMax);
                    scaleWidth = scaleHeight;
                }
                else
                {
                    // Free mode scales each axis on its own; the factors are clamped only after
                    // they multiply the current scale.
                    scaleWidth = 1f + (current.anchoredPosition.x - startPos.x) / (2f * startPos.x);
                    scaleHeight = 1 + (current.anchoredPosition.y - startPos.y) / (2f * startPos.y);
                }

                // Snapping the handle back to rest makes each call's offset a fresh step, which
                // multiplies the scale the window already has.
                current.anchoredPosition = startPos;

                Vector3 tScale = target.localScale;
                // tPos is the window edge opposite the handle. For a 400×300 window at scale 1
                // centred at the origin with positive signs, tPos = (-200, -150); at a new scale
                // of 1.25 the centre becomes (-200, -150) + (250, 187.5) = (50, 37.5), leaving
                // that corner in place.
                Vector2 tPos = target.anchoredPosition - Vector2.Scale(target.sizeDelta, new Vector2(tScale.x * startSign.x, tScale.y * startSign.y)) / 2f;

                tScale.Scale(new Vector3(scaleWidth, scaleHeight, 1));
                // The clamp applies to the resulting scale, so ScaleMin and ScaleMax bound the
                // window in every mode of this branch.
                tScale.x = Mathf.Clamp(tScale.x, ScaleMin, ScaleMax);
                tScale.y = Mathf.Clamp(tScale.y, ScaleMin, ScaleMax);
                target.localScale = tScale;

                target.anchoredPosition = tPos + Vector2.Scale(target.sizeDelta, new Vector2(tScale.x * startSign.x, tScale.y * startSign.y)) / 2f;
            }
            else
            {
                // Corner branch: per-axis limits on the distance between opposite handle centres.
                // With sizeDelta.x 400, ScaleMin 0.25 and ScaleMax 4, the width limits are 60 and
                // 1560.
                float widthMin = target.sizeDelta.x * (ScaleMin - 0.1f);
                float heightMin = target.sizeDelta.y * (ScaleMin - 0.1f);
                float widthMax = target.sizeDelta.x * (ScaleMax - 0.1f);
                float heightMax = target.sizeDelta.y * (ScaleMax - 0.1f);

                Vector2 minPos, maxPos, size;
                RectTransform another = null;
                if (current == LeftTop)
                {
                    for (int i = 0; i < 2; ++i)
                    {
                        // Clamps the dragged corner against the opposite corners on each axis,
                        // then moves its two neighbours along one axis each so the four handles
                        // stay a rectangle.
                        current.anchoredPosition = new Vector2(Mathf.Clamp(current.anchoredPosition.x, RightTop.anchoredPosition.x - widthMax, RightTop.anchoredPosition.x - widthMin),
                                                                    Mathf.Clamp(current.anchoredPosition.y, LeftBottom.anchoredPosition.y + heightMin, LeftBottom.anchoredPosition.y + heightMax));

                        SetX(LeftBottom, current.anchoredPosition.x);
                        SetY(RightTop, current.anchoredPosition.y);
                        if (i == 0)
                        {
                            // First pass only: measures the outer extent from LeftBottom's
                            // lower-left edge to RightTop's upper-right edge.
                            minPos = LeftBottom.anchoredPosition - LeftBottom.sizeDelta / 2;
                            maxPos = RightTop.anchoredPosition + RightTop.sizeDelta / 2;
                            size = maxPos - minPos;

                            if (ScaleType == WindowScaleType.FixedXScale)
                            {
                                // For FixedXScale, this pins the vertical handle distance so
                                // height follows width: a 400×300 target, a measured width of 800
                                // and 40-tall handles give 300·800/400 − 40 = 560, and the second
                                // pass clamps y to exactly that. Subtracting one handle height
                                // matches the outer extent when the handles share current's size.
                                heightMin = target.sizeDelta.y * size.x / target.sizeDelta.x - current.sizeDelta.y;
                                heightMax = heightMin;
                            }
                            else if (ScaleType == WindowScaleType.FixedYScale)
                            {
                                // For FixedYScale, width follows height in the same way.
                                widthMin = target.sizeDelta.x * size.y / target.sizeDelta.y - current.sizeDelta.x;
                                widthMax = widthMin;
                            }
                        }
                    }
                    // The Level2 copy that tracks the dragged corner.
                    another = LeftTopLevel2;
                }
                else if (current == RightTop)
                {
                    // Same two-pass clamp mirrored: x is bounded from LeftTop and y from
                    // RightBottom, and RightBottom's x and LeftTop's y follow.
                    for (int i = 0; i < 2; ++i)
                    {
                        current.anchoredPosition = new Vector2(Mathf.Clamp(current.anchoredPosition.x, LeftTop.anchoredPosition.x + widthMin, LeftTop.anchoredPosition.x + widthMax),
                                                                    Mathf.Clamp(current.anchoredPosition.y, RightBottom.anchoredPosition.y + heightMin, RightBottom.anchoredPosition.y + heightMax));

                        SetX(RightBottom, current.anchoredPosition.x);
                        SetY(LeftTop, current.anchoredPosition.y);

                        if (i == 0)
                        {
                            minPos = LeftBottom.anchoredPosition - LeftBottom.sizeDelta / 2;
                            maxPos = RightTop.anchoredPosition + RightTop.sizeDelta / 2;
                            size = maxPos - minPos;

                            if (ScaleType == WindowScaleType.FixedXScale)
                            {
                                heightMin = target.sizeDelta.y * size.x / target.sizeDelta.x - current.sizeDelta.y;
                                heightMax = heightMin;
                            }
                            else if (ScaleType == WindowScaleType.FixedYScale)
                            {
                                widthMin = target.sizeDelta.x * size.y / target.sizeDelta.y - current.sizeDelta.x;
                                widthMax = widthMin;
                            }
                        }
                    }

                    another = RightTopLevel2;
                }
                else if (current == LeftBottom)
                {
                    // Same two-pass clamp mirrored: x is bounded from RightBottom and y from below
                    // LeftTop, and LeftTop's x and RightBottom's y follow.
                    for (int i = 0; i < 2; ++i)
                    {
                        current.anchoredPosition = new Vector2(Mathf.Clamp(current.anchoredPosition.x, RightBottom.anchoredPosition.x - widthMax, RightBottom.anchoredPosition.x - widthMin),
                                                                    Mathf.Clamp(current.anchoredPosition.y, LeftTop.anchoredPosition.y - heightMax, LeftTop.anchoredPosition.y - heightMin));

                        SetX(LeftTop, current.anchoredPosition.x);
                        SetY(RightBottom, current.anchoredPosition.y);

                        if (i == 0)
                        {
                            minPos = LeftBottom.anchoredPosition - LeftBottom.sizeDelta / 2;
                            maxPos = RightTop.anchoredPosition + RightTop.sizeDelta / 2;
                            size = maxPos - minPos;

                            if (ScaleType == WindowScaleType.FixedXScale)
                            {
                                heightMin = target.sizeDelta.y * size.x / target.sizeDelta.x - current.sizeDelta.y;
                                heightMax = heightMin;
                            }
                            else if (ScaleType == WindowScaleType.FixedYScale)
                            {
                                widthMin = target.sizeDelta.x * size.y / target.sizeDelta.y - current.sizeDelta.x;
                                widthMax = widthMin;
                            }
                        }
                    }

                    another = LeftBottomLevel2;
                }
                else if (current == RightBottom)
                {
                    // Same two-pass clamp mirrored: x is bounded from LeftBottom and y from below
                    // RightTop, and RightTop's x and LeftBottom's y follow.
                    for (int i = 0; i < 2; ++i)
                    {
                        current.anchoredPosition = new Vector2(Mathf.Clamp(current.anchoredPosition.x, LeftBottom.anchoredPosition.x + widthMin, LeftBottom.anchoredPosition.x + widthMax),
                                                                    Mathf.Clamp(current.anchoredPosition.y, RightTop.anchoredPosition.y - heightMax, RightTop.anchoredPosition.y - heightMin));

                        SetX(RightTop, current.anchoredPosition.x);
                        SetY(LeftBottom, current.anchoredPosition.y);

                        if (i == 0)
                        {
                            minPos = LeftBottom.anchoredPosition - LeftBottom.sizeDelta / 2;
                            maxPos = RightTop.anchoredPosition + RightTop.sizeDelta / 2;
                            size = maxPos - minPos;

                            if (ScaleType == WindowScaleType.FixedXScale)
                            {
                                heightMin = target.sizeDelta.y * size.x / target.sizeDelta.x - current.sizeDelta.y;
                                heightMax = heightMin;
                            }
                            else if (ScaleType == WindowScaleType.FixedYScale)
                            {
                                widthMin = target.sizeDelta.x * size.y / target.sizeDelta.y - current.sizeDelta.x;
                                widthMax = widthMin;
                            }
                        }
                    }
                    another = RightBottomLevel2;
                }

                {
                    // The scale is the outer extent over the unscaled size, and the centre is the
                    // extent's midpoint: an 800×600 extent over 400×300 gives scale (2, 2). Here
                    // the scale is bounded only by the distance limits above.
                    minPos = LeftBottom.anchoredPosition - LeftBottom.sizeDelta / 2;
                    maxPos = RightTop.anchoredPosition + RightTop.sizeDelta / 2;
                    size = maxPos - minPos;
                    target.localScale = new Vector3(size.x / target.sizeDelta.x, size.y / target.sizeDelta.y, 1);
                    target.anchoredPosition = minPos + size / 2f;
                }

                // Only the dragged corner's copy moves here; UpdateControllerPos places the other
                // copies.
                if (another != null)
                {
                    another.anchoredPosition = current.anchoredPosition;
                }
                if(ScaleTargetLevel2 != null)
                {
                    ScaleTargetLevel2.localScale = target.localScale;
                    ScaleTargetLevel2.anchoredPosition = target.anchoredPosition;
                }
            }
        }
    }
}
