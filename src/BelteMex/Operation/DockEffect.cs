/*
 * Drives a dragged object that snaps into DockSpace slots. OnMouseDownModify undocks the object
 * and shows the hints of enabled spaces. OnMouseUpModify picks a space, sets how the
 * MouseEventObjectEffect finishes the release, and records the docking on both sides. The object's
 * CurrentDockSpace and the space's DockedObject are kept pointing at each other, and any object
 * already in the chosen space is kicked out and reparented. With ChangeSpaceEnabled a space is
 * disabled while occupied, which also makes its OnCheckRange fail for other objects.
 */
using UnityEngine;
using BelteMex.Tween;
using UnityEngine.Events;
using BelteMex.PropertyDrawerLib;
using SLua;

namespace BelteMex.Operation
{
    [CustomLuaClass]
    public class DockEffect : MonoBehaviour
    {
        public MouseEventObjectEffect DragEffect;
        public DockSpace[] DockTargets;
        public bool FirstClone = true;
        public bool SmoothDock;
        [ShowIfCondition("Editor_SmoothDockTime_Show")]
        public float SmoothDockTime = 0.2f;
        [ShowIfCondition("Editor_SmoothDockTime_Show")]
        public TweenFunctionType SmoothDockTweenType = TweenFunctionType.easeInOutQuad;
        public bool ChangeSpaceEnabled = true;
        public bool ChangeParentOnDock = true;
        public bool CheckDockedRange = true;
        public DockSpace CurrentDockSpace;
        public Transform OriginalParent;
        public bool BackToLastDock;
        public DockSpace LastDockSpace;
        public UnityEvent OnDocking;
        public UnityEvent OnLeaving;
        public UnityEvent OnKickedOut;
        public UnityEvent OnNoDockableSpace;

        void Awake()
        {
            // Remembered so that undocking and being kicked out can restore the parent the object
            // had before any dock reparented it.
            if (OriginalParent == null)
                OriginalParent = transform.parent;
        }

        public void OnMouseDownModify()
        {
            if (CurrentDockSpace != null)
            {
                OnLeaving.Invoke();
                if (ChangeParentOnDock)
                    transform.parent = OriginalParent;
                // Re-enabling the space just left lets it be a target again, both for this drag
                // and for other objects.
                if (ChangeSpaceEnabled)
                    CurrentDockSpace.enabled = true;
                // LastDockSpace is cleared when nothing was docked, so the release step can tell a
                // fresh drag from one that started in a space.
                LastDockSpace = CurrentDockSpace;
                CurrentDockSpace.DockedObject = null;
                CurrentDockSpace = null;
            }
            else
                LastDockSpace = null;
            foreach (DockSpace dsp in DockTargets)
            {
                if (dsp == null)
                    continue;
                if (dsp.enabled && dsp.Hint != null)
                    dsp.Hint.SetActive(true);
            }
        }

        public void OnMouseUpModify()
        {

            bool realDock = false;
            DockSpace end = null;
            foreach (DockSpace dsp in DockTargets)
            {
                if (dsp == null)
                    continue;
                if (dsp == LastDockSpace)
                {
                    // The space just left beats a best-so-far of lower or equal priority, and with
                    // CheckDockedRange off it is accepted without a range test. The continue keeps
                    // it out of the general test below. For example, with A (just left) and B both
                    // at priority 1, A wins in either order when it is in range.
                    if (end == null || end.DockPriority <= dsp.DockPriority)
                    {
                        if (!CheckDockedRange || dsp.OnCheckRange(transform))
                        {
                            end = dsp;
                            realDock = true;
                        }
                        continue;
                    }
                }
                // A later space of equal priority replaces an earlier one, unless that is the space
                // just left.
                if (end == null || end.DockPriority < dsp.DockPriority || (end != LastDockSpace && end.DockPriority == dsp.DockPriority))
                {
                    if (dsp.OnCheckRange(transform))
                    {
                        end = dsp;
                        realDock = true;
                    }
                }
            }
            if (realDock)
            {

                // Smooth docking hands the drag effect the pushed time and tween type, with
                // MouseDownObjectPos set to the space's position. Otherwise the object is placed
                // on the space at once.
                if (SmoothDock)
                {
                    DragEffect.OnMouseUpAnimation = MouseEventObjectEffect.OnMouseUpAnimationStyle.BackNotDestroy;
                    DragEffect.PushMouseUpAnimationTime(SmoothDockTime);
                    DragEffect.PushTweenType(SmoothDockTweenType);
                    DragEffect.MouseDownObjectPos = end.transform.position;
                }
                else
                {
                    DragEffect.OnMouseUpAnimation = MouseEventObjectEffect.OnMouseUpAnimationStyle.None;
                    DragEffect.transform.position = end.transform.position;
                }
                if (ChangeParentOnDock)
                    DragEffect.transform.parent = end.transform;
                // The previous occupant is detached first, so a space holds one DockEffect at a
                // time.
                if (end.DockedObject != null)
                {
                    end.DockedObject.OnKickedOut.Invoke();
                    end.DockedObject.CurrentDockSpace = null;
                    if (end.DockedObject.ChangeParentOnDock)
                        end.DockedObject.transform.parent = end.DockedObject.OriginalParent;
                }
                end.DockedObject = this;
                CurrentDockSpace = end;
                OnDocking.Invoke();
            }
            else
            {
                if (BackToLastDock)
                {
                    // BackToLastDock puts the object back into the space it was dragged out of,
                    // with no range test, and disables that space again when ChangeSpaceEnabled is
                    // set.
                    if (LastDockSpace != null)
                    {

                        DragEffect.OnMouseUpAnimation = MouseEventObjectEffect.OnMouseUpAnimationStyle.BackNotDestroy;
                        if (ChangeSpaceEnabled)
                            LastDockSpace.enabled = false;
                        LastDockSpace.DockedObject = this;
                        CurrentDockSpace = LastDockSpace;
                        if (ChangeParentOnDock)
                            DragEffect.transform.parent = CurrentDockSpace.transform;
                    }
                    else
                    {
                        DragEffect.OnMouseUpAnimation = MouseEventObjectEffect.OnMouseUpAnimationStyle.BackNotDestroy;
                    }
                }
                else if (FirstClone)
                {
                    // FirstClone holds only until the first release, so only that release uses
                    // Back; later failed releases use Scale.
                    DragEffect.OnMouseUpAnimation = MouseEventObjectEffect.OnMouseUpAnimationStyle.Back;
                }
                else
                {
                    DragEffect.OnMouseUpAnimation = MouseEventObjectEffect.OnMouseUpAnimationStyle.Scale;
                }
                // Fires on every release that found no space in range, including when
                // BackToLastDock redocked the object.
                OnNoDockableSpace.Invoke();
            }
            FirstClone = false;
            // Hints are hidden before the chosen space is disabled, so its hint is switched off
            // too; the space returned to with BackToLastDock is already disabled, so it is named.
            foreach (DockSpace dsp in DockTargets)
            {
                if (dsp == null)
                    continue;
                if ((dsp.enabled || dsp == CurrentDockSpace) && dsp.Hint != null)
                    dsp.Hint.SetActive(false);
            }
            // With ChangeSpaceEnabled the chosen space stays disabled until this object is dragged
            // out of it again.
            if (realDock && ChangeSpaceEnabled)
                end.enabled = false;
        }

        public void SetCheckDockedRange(bool value)
        {
            // Switches off only the range test for the space just left; every other space is
            // always range-checked.
            CheckDockedRange = value;
        }
    }
}
