/*
 * Base for draggable items that dock into DockSpaceBase slots and play a configured tween for each
 * outcome. A press, OnMouseDownEvent, records the position, undocks the item and shows hints. A
 * release, OnMouseUpEvent, docks into the highest-priority enabled space in range or reports
 * NotDocked, and in both cases runs InvokeAction. InvokeAction picks the OnEventAction for the
 * event and drives the TweenParameter built in Awake through onStart, onUpdate and onFinal, which
 * share eventIndex and the captured start values. DockItem adds cloning of the dragged object and
 * takes a renderer material for Color and Alpha tweens.
 */
using UnityEngine;
using BelteMex.Tween;
using BelteMex.ProgramTool;
using BelteMex.PropertyDrawerLib;
using SLua;

namespace BelteMex.Operation
{
    [CustomLuaClass(Inclusive = true)]
    public abstract class DockItemBase : MonoBehaviour
    {
        [CustomLuaClass]
        public enum AnimationType
        {
            None,
            MoveToDownPosition,
            Position,
            LocalPosition,
            Scale,
            Alpha,
            Color,
            UserDefine,
            MoveAndScale
        }
        [CustomLuaClass]
        public enum FinalType
        {
            None,
            Destroy
        }

        [CustomLuaClass]
        public enum EventType
        {
            Docked,
            NotDocked,
            KickedOut
        }

        [System.Serializable]
        [CustomLuaClass]
        public class OnEventAction
        {
            public EventType Event;
            public AnimationType Animation;
            public FinalType Final;
            public float Time = 0.2f;
            [ShowIfCondition("editor_Vector3", true)]
            public Vector3 Value;
            [ShowIfCondition("editor_Transform", true)]
            public Transform TransformValue;
            [ShowIfCondition("editor_Alpha", true)]
            public float Alpha;
            [ShowIfCondition("editor_Color", true)]
            public Color Color;
            [ShowIfCondition("editor_UserAnimation", true)]
            public OnMouseUpAnimaitonEvent UserAnimation;
            public IntegerUnityEvent StartAction;
            public IntegerUnityEvent FinalAction;
        }

        /// <summary>
        /// onUpdate writes to mat when it is set and otherwise to graphic; with both null, Alpha
        /// and Color animations change nothing.
        /// </summary>
        protected Material mat;
        protected UnityEngine.UI.Graphic graphic;
        [ProgramTool.ComponentSelect][DoToLua]
        public Component Data;

        [SLua.DoToLua]
        public GameObject Hint;

        [SLua.DoToLua]
        public DockSpaceBase[] DockTargets;

        [SLua.DoToLua]
        public DockSpaceBase CurrentDockSpace;
        [SLua.DoToLua]
        public DockSpaceBase LastDockSpace;

        [SLua.DoToLua]
        public Transform CloneParent;
        [SLua.DoToLua]
        public Transform NotDockedParent;
        /// <summary>
        /// World position at the last press, used as the target of MoveToDownPosition.
        /// </summary>
        [SLua.DoToLua]
        public Vector3 DownPosition;

        /// <summary>
        /// When true, DockItem.Clone returns the object it was given instead of copying it; copies
        /// are always marked true.
        /// </summary>
        [SLua.DoToLua]
        public bool IsClone = true;

        [SLua.DoToLua]
        public bool SpaceDisableOnEnter = true;

        [SLua.DoToLua]
        public bool SpaceEnableOnLeave = true;

        [SLua.DoToLua]
        public UnityEngine.Events.UnityEvent OnLeaving;

        [SLua.DoToLua]
        public OnCloneEvent OnInstantiate;

        /// <summary>
        /// Index into Actions of the entry being played. The tween callbacks read it, so it must be
        /// set before the tween starts.
        /// </summary>
        private int eventIndex;
        /// <summary>
        /// Start values captured by onStart and interpolated from by onUpdate.
        /// </summary>
        private Vector3 StartV3;
        private float StartF;
        private Color StartC;

        /// <summary>
        /// By default a dock tweens the local position to Value, which is zero unless set or
        /// overridden by TransformValue, and a failed drop moves back to where the press happened.
        /// KickedOut has no default entry, so InvokeAction does nothing for it.
        /// </summary>
        [SLua.DoToLua]
        public OnEventAction[] Actions = new OnEventAction[] { new OnEventAction() { Event = EventType.Docked, Animation = AnimationType.LocalPosition },
            new OnEventAction(){ Event = EventType.NotDocked, Animation = AnimationType.MoveToDownPosition} };

        WorldToScreen wts;

        /// <summary>
        /// Values staged by the integer SetAnimation and SetFinal overloads and applied by
        /// DoSetAction.
        /// </summary>
        bool hasPendingAnimation;
        AnimationType pendingAnimation;
        bool hasPendingFinal;
        FinalType pendingFinal;
        /// <summary>
        /// For callers that pass the event as a number. The value is cast as is, so for example 2
        /// gives KickedOut.
        /// </summary>
        public void InvokeAction(int ev)
        {
            InvokeAction((EventType)ev);
        }

        [SLua.DoToLua]
        public void InvokeAction(EventType ev)
        {

            // Entries are scanned in order. An entry with no animation runs its start and final
            // steps at once and ends the scan, while an animated entry starts the tween with its
            // own Time.
            for (int i = 0; i < Actions.Length; i++)
            {
                if (ev == Actions[i].Event)
                {
                    eventIndex = i;
                    if (Actions[i].Animation == AnimationType.None)
                    {
                        onStart(null);
                        onFinal(null);
                        return;
                    }
                    else
                    {
                        tween.Time = Actions[i].Time;
                        tween.StartTween();
                    }
                }
            }
        }




        private void enter(DockSpaceBase dock)
        {
            // The old occupant's leave runs first: it clears the space's DockedItem and may
            // re-enable the space. For that reason this item's claim and the SpaceDisableOnEnter
            // disable must come after it.
            if (dock.DockedItem != null)
            {
                dock.DockedItem.OnKickedOut();
            }
            // Takes the space held before entering. After a press this is usually null, because
            // OnMouseDownEvent has already left it.
            LastDockSpace = CurrentDockSpace;
            CurrentDockSpace = dock;
            dock.DockedItem = this;
            if (SpaceDisableOnEnter)
                dock.enabled = false;
            // Setting the parent keeps the world position, so it is the Docked animation
            // (LocalPosition by default) that moves the item onto the space.
            transform.parent = dock.transform;
        }

        private void leave()
        {
            // Updated even when the item is not docked, so two leaves in a row leave LastDockSpace
            // null.
            LastDockSpace = CurrentDockSpace;
            if (CurrentDockSpace != null)
            {
                CurrentDockSpace.DockedItem = null;
                if (SpaceEnableOnLeave)
                    CurrentDockSpace.enabled = true;
                CurrentDockSpace = null;
            }
            // Undocked items go to NotDockedParent when it is set, otherwise to CloneParent, which
            // Awake defaults to the starting parent.
            if (NotDockedParent == null)
                transform.parent = CloneParent;
            else
                transform.parent = NotDockedParent;
        }

        [DoToLua]
        public void OnKickedOut()
        {
            // Leaving first means the KickedOut animation starts with the item already under its
            // undocked parent.
            leave();
            InvokeAction(EventType.KickedOut);
        }

        [DoToLua]
        public void OnMouseDownEvent()
        {
            // DownPosition is taken before leaving, so a NotDocked MoveToDownPosition returns the
            // item to where it was pressed.
            DownPosition = transform.position;
            leave();
            OnLeaving.Invoke();
            // Hints show only for enabled spaces. The space just left counts when
            // SpaceEnableOnLeave re-enabled it in leave.
            for (int i = 0; i < DockTargets.Length; i++)
            {
                if (DockTargets[i] != null && DockTargets[i].enabled && DockTargets[i].Hint != null)
                {
                    DockTargets[i].Hint.SetActive(true);
                }
            }
        }

        [DoToLua]
        public void OnMouseUpEvent()
        {
            int index = -1;
            for (int i = 0; i < DockTargets.Length; i++)
            {
                // The comparison is strict, so ties keep the earlier entry. For example, enabled
                // in-range priorities 1, 3, 3 select index 1.
                if (DockTargets[i] != null && DockTargets[i].enabled && DockTargets[i].OnCheckRange(transform))
                {
                    if (index < 0 || DockTargets[index].DockPriority < DockTargets[i].DockPriority)
                        index = i;
                }
            }
            if (index >= 0)
            {
                enter(DockTargets[index]);
                InvokeAction(EventType.Docked);
            }
            else
            {
                InvokeAction(EventType.NotDocked);
            }
            // Every hint is hidden, whether or not its space is still enabled.
            for (int i = 0; i < DockTargets.Length; i++)
            {
                if (DockTargets[i] != null && DockTargets[i].Hint != null)
                {
                    DockTargets[i].Hint.SetActive(false);
                }
            }
        }
        [DoToLua]
        public void SetDockSpaceEnable(bool value)
        {
            if (CurrentDockSpace != null)
                CurrentDockSpace.enabled = value;
        }
        [DoToLua]
        public void DockLastDockSpace()
        {
            // Redocks with no range or enabled check and plays no animation; enter still kicks out
            // any occupant.
            if (LastDockSpace != null)
                enter(LastDockSpace);
        }

        [DoToLua]
        public void SetHint(bool actived)
        {
            if (Hint != null)
            {
                Hint.SetActive(actived);
                // A WorldToScreen on the hint is refreshed only when the hint is being shown and
                // that component is enabled.
                if (actived && wts != null && wts.enabled == true)
                {
                    wts.UpdateData();
                }
            }
        }
        [DoToLua]
        public bool NoDockableSpace()
        {
            // Returns true when no entry is a non-null enabled space, which includes an empty
            // DockTargets.
            for (int i = 0; i < DockTargets.Length; i++)
            {
                if (DockTargets[i] != null && DockTargets[i].enabled)
                    return false;
            }
            return true;
        }
        public void SetFinal(int ev)
        {
            // Only stages the value; DoSetAction applies it, so this must be called first.
            hasPendingFinal = true;
            pendingFinal = (FinalType)ev;
        }
        public void SetAnimation(int ev)
        {
            hasPendingAnimation = true;
            pendingAnimation = (AnimationType)ev;
        }

        public void DoSetAction(int iev)
        {
            // Applies staged values to the first entry for the event and clears only the flags it
            // used. If no entry matches, staged values remain for a later call.
            EventType ev = (EventType)iev;
            for (int i = 0; i < Actions.Length; i++)
            {
                OnEventAction oea = Actions[i];
                if (ev == oea.Event)
                {
                    if (hasPendingAnimation)
                    {
                        hasPendingAnimation = false;
                        oea.Animation = pendingAnimation;
                    }
                    if (hasPendingFinal)
                    {
                        hasPendingFinal = false;
                        oea.Final = pendingFinal;
                    }
                    break;
                }
            }
        }

        [DoToLua]
        public void SetAnimation(EventType ev, AnimationType ani)
        {
            // Changes only the first entry for the event; later entries with the same event keep
            // their settings.
            for (int i = 0; i < Actions.Length; i++)
            {
                OnEventAction oea = Actions[i];
                if (ev == oea.Event)
                {
                    oea.Animation = ani;
                    break;
                }
            }
        }
        [DoToLua]
        public void SetFinal(EventType ev, FinalType ft)
        {
            for (int i = 0; i < Actions.Length; i++)
            {
                OnEventAction oea = Actions[i];
                if (ev == oea.Event)
                {
                    oea.Final = ft;
                    break;
                }
            }
        }



        void onUpdate(object o, float t, BelteMex.Tween.RunState s)
        {
            // LerpUnclamped lets t values outside 0 to 1 overshoot positions and scales.
            // Mathf.Lerp and Color.Lerp clamp t, so alpha and color never pass their targets.
            OnEventAction oea = Actions[eventIndex];
            switch (oea.Animation)
            {
                case AnimationType.MoveToDownPosition:
                    transform.position = Vector3.LerpUnclamped(StartV3, DownPosition, t);
                    break;
                case AnimationType.LocalPosition:
                    transform.localPosition = Vector3.LerpUnclamped(StartV3, oea.Value, t);
                    break;
                case AnimationType.Position:
                    transform.position = Vector3.LerpUnclamped(StartV3, oea.Value, t);
                    break;
                case AnimationType.Scale:
                    transform.localScale = Vector3.LerpUnclamped(StartV3, oea.Value, t);
                    break;
                case AnimationType.MoveAndScale:
                    // Scale shrinks from one to zero whatever the starting scale. For example, at
                    // t = 0.25 every axis is 0.75.
                    transform.localScale = Vector3.LerpUnclamped(new Vector3(1, 1, 1), new Vector3(0, 0, 0), t);
                    transform.position = Vector3.LerpUnclamped(StartV3, oea.Value, t);
                    break;
                case AnimationType.Color:
                    if (mat != null)
                        mat.color = Color.Lerp(StartC, oea.Color, t);
                    else if (graphic != null)
                        graphic.color = Color.Lerp(StartC, oea.Color, t);
                    break;
                case AnimationType.Alpha:
                    Color c;
                    if (mat != null)
                    {
                        c = mat.color;
                        c.a = Mathf.Lerp(StartF, oea.Alpha, t);
                        mat.color = c;
                    }
                    else if (graphic != null)
                    {
                        c = graphic.color;
                        c.a = Mathf.Lerp(StartF, oea.Alpha, t);
                        graphic.color = c;
                    }
                    break;
                case AnimationType.UserDefine:
                    // Passes the tween's t and run state on to the inspector-bound event.
                    oea.UserAnimation.Invoke(t, s);
                    break;
            }
        }

        void onStart(TweenParameterBase tp)
        {
            // Start values are sampled when the tween begins, not when it is configured, so an
            // item moved in the meantime animates from where it actually is.
            OnEventAction oea = Actions[eventIndex];
            oea.StartAction.Invoke((int)oea.Event);
            switch (oea.Animation)
            {
                case AnimationType.MoveToDownPosition:
                    StartV3 = transform.position;
                    break;
                case AnimationType.Position:
                    StartV3 = transform.position;
                    // A set TransformValue overwrites Value on every start, so Value then follows
                    // that transform's current position.
                    if (oea.TransformValue != null)
                    {
                        oea.Value = oea.TransformValue.position;
                    }
                    break;
                case AnimationType.LocalPosition:
                    StartV3 = transform.localPosition;
                    if (oea.TransformValue != null)
                    {
                        oea.Value = oea.TransformValue.localPosition;
                    }
                    break;
                case AnimationType.Scale:
                    StartV3 = transform.localScale;
                    if (oea.TransformValue != null)
                    {
                        oea.Value = oea.TransformValue.localScale;
                    }
                    break;
                case AnimationType.Alpha:
                    if (mat != null)
                        StartF = mat.color.a;
                    else if (graphic != null)
                        StartF = graphic.color.a;
                    break;
                case AnimationType.Color:
                    if (mat != null)
                        StartC = mat.color;

                    if (graphic != null)
                        StartC = graphic.color;
                    break;
                case AnimationType.MoveAndScale:
                    StartV3 = transform.position;
                    if (oea.TransformValue != null)
                    {
                        oea.Value = oea.TransformValue.position;
                    }
                    break;
            }
        }

        void onFinal(TweenParameterBase tp)
        {
            OnEventAction oea = Actions[eventIndex];
            // FinalAction is invoked before any Destroy, and Destroy removes the whole game
            // object.
            oea.FinalAction.Invoke((int)oea.Event);
            switch (oea.Final)
            {
                case FinalType.None:
                    break;
                case FinalType.Destroy:
                    Destroy(gameObject);
                    break;
            }
        }

        protected virtual void Awake()
        {
            // The tween and its callbacks are created here, so InvokeAction needs Awake to have
            // run; overriding subclasses must call base.Awake.
            tween = new TweenParameter();
            tween.StartAction = onStart;
            tween.FinalAction = onFinal;
            tween.OnOpdate = onUpdate;
            tween.SetMonoBehaviour(this);
            if (CloneParent == null)
            {
                CloneParent = transform.parent;
            }
            if (Hint != null)
            {
                wts = Hint.GetComponent<WorldToScreen>();
                // The hint starts hidden, and its WorldToScreen is cached for SetHint.
                Hint.SetActive(false);
            }
        }
        protected virtual void Start()
        {

        }

        TweenParameter tween;
    }

    [CustomLuaClass(Inclusive = true)]
    [RequireComponent(typeof(MouseEventObject))]
    public class DockItem : DockItemBase
    {
        [DoToLua]
        public MouseEventObject dragObject { get; private set; }

        [DoToLua]
        public MouseEventObject Clone(MouseEventObject el)
        {
            // An item flagged as a clone is dragged itself. Otherwise a copy is made and the
            // copy's MouseEventObject is returned for dragging.
            if (IsClone)
                return el;
            Transform original = el.transform;
            GameObject obj = GameObject.Instantiate(el.gameObject);
            DockItem di = obj.GetComponent<DockItem>();
            Transform copy = di.transform;
            // The copy first takes the original's parent and local pose, so it sits where the
            // original is; reparenting to CloneParent then keeps that world pose.
            copy.parent = original.parent;
            copy.localPosition = original.localPosition;
            copy.localRotation = original.localRotation;
            copy.localScale = original.localScale;
            if (CloneParent != null)
                copy.parent = CloneParent;

            // Marking the copy as a clone makes dragging it again move the copy itself rather than
            // copying once more.
            di.IsClone = true;
            di.OnInstantiate.Invoke(el.gameObject, obj);
            return di.dragObject;
        }

        protected override void Awake()
        {
            base.Awake();
            // Read after base.Awake; RequireComponent keeps a MouseEventObject on this object.
            dragObject = GetComponent<MouseEventObject>();
            Renderer rdr = GetComponent<Renderer>();
            // This Renderer's material, when there is one, is what Color and Alpha animations
            // tint.
            if (rdr)
                mat = rdr.material;
        }
    }


}
