/*
 * A UI component that first passes each Unity lifecycle callback to an overridable hook and then
 * to an inspector-assigned UnityEvent. It takes pointer down, move and up calls from outside and
 * routes each one the same way: virtual hook first, then a Vector2 event. GetMouseDownElement
 * decides which element receives a press. It uses a configured function entry when one is set, and
 * otherwise the virtual default, which returns this element. rectTransform is cached in Awake, so
 * CopyTransform must run only after Awake has run on both elements.
 */
using UnityEngine;

using BelteMex.PropertyDrawerLib.MethodEntry;
using System;
using BelteMex;
using UnityEngine.Events;
using SLua;
using BelteMex.ProgramTool;


namespace BelteMex.UnityUI
{
    [CustomLuaClass]
    public class UIDragElement : UIThisItem
    {
        #region Data

        [ComponentSelect]
        public Component Data;

        #region MouseEvent

        /// <summary>
        /// Closes the generic FunctionEntry into a concrete [Serializable] class so the field can
        /// be serialized. It takes the element and an offset and returns the element that receives
        /// the press.
        /// </summary>
        [Serializable]
        public class MouseElementEntry : FunctionEntry<UIDragElement, Vector2, UIDragElement>
        {

        }

        [Serializable]
        public class MouseEvent : UnityEvent<Vector2>
        {

        }

        /// <summary>
        /// Each of these is invoked right after its matching virtual hook, with the same Vector2
        /// that MouseDown, MouseMove or MouseUp received.
        /// </summary>
        public MouseEvent MouseDownEvent;
        public MouseEvent MouseMoveEvent;
        public MouseEvent MouseUpEvent;

        #endregion


        [Serializable]
        public class UIDragElementEvents
        {
            public UnityEvent AwakeEvent;
            public UnityEvent StartEvent;
            public UnityEvent UpdateEvent;
            public UnityEvent FixedUpdateEvent;
            public UnityEvent OnEnableEvent;
            public UnityEvent OnDestroyEvent;
        }


        /// <summary>
        /// Every lifecycle callback dereferences one of these events without a null check, so each
        /// callback depends on the serialized instance existing.
        /// </summary>
        public UIDragElementEvents OtherEnvents;

        /// <summary>
        /// When IsEntrySet is true, this entry replaces OnGetMouseDownElement in
        /// GetMouseDownElement.
        /// </summary>
        public MouseElementEntry GetMouseElementEntry;


        /// <summary>
        /// Null until Awake runs, and null if the object has no RectTransform.
        /// </summary>
        public RectTransform rectTransform { get; private set; }

        [SerializeField]
        bool dragable = true;

        /// <summary>
        /// Virtual so subclasses can react to changes. The base version only reads and writes the
        /// serialized dragable flag.
        /// </summary>
        public virtual bool Dragable
        {
            get
            {
                return dragable;
            }

            set
            {
                dragable = value;

            }
        }
        #endregion

        #region Unity Callback
        void Awake()
        {
            // Cached before OnAwake so that overrides can already use rectTransform.
            rectTransform = GetComponent<RectTransform>();
            OnAwake();
            OtherEnvents.AwakeEvent.Invoke();
        }

        public virtual void OnAwake()
        {

        }

        void Start()
        {
            OnStart();
            OtherEnvents.StartEvent.Invoke();
        }

        public virtual void OnStart()
        {

        }

        void Update()
        {
            OnUpdate();
            OtherEnvents.UpdateEvent.Invoke();
        }

        public virtual void OnUpdate()
        {

        }

        void FixedUpdate()
        {
            OnFixedUpdate();
            OtherEnvents.FixedUpdateEvent.Invoke();
        }

        public virtual void OnFixedUpdate()
        {

        }

        /// <summary>
        /// OnEnable and OnDestroy have no virtual hook; they only raise their events. Unity calls
        /// OnEnable after Awake.
        /// </summary>
        void OnEnable()
        {
            OtherEnvents.OnEnableEvent.Invoke();

        }

        void OnDestroy()
        {
            OtherEnvents.OnDestroyEvent.Invoke();
        }

        #endregion

        #region Functions
        /// <summary>
        /// Copies only local position, rotation and scale. Anchors and size are left unchanged.
        /// </summary>
        public void CopyTransform(UIDragElement src)
        {
            rectTransform.localPosition = src.rectTransform.localPosition;
            rectTransform.localRotation = src.rectTransform.localRotation;
            rectTransform.localScale = src.rectTransform.localScale;
        }
        #endregion

        #region Event
        public UIDragElement GetMouseDownElement(Vector2 offset)
        {
            // For example, when no entry is set, a plain UIDragElement returns itself. A subclass
            // can override OnGetMouseDownElement to pass the press to another element, such as a
            // parent.
            if(GetMouseElementEntry.IsEntrySet)
            {
                return GetMouseElementEntry.Invoke(this, offset);
            }

            return OnGetMouseDownElement();
        }

        public virtual UIDragElement OnGetMouseDownElement()
        {
            return this;
        }

        public void MouseDown(Vector2 pos)
        {
            // The hook runs before the event, so listeners see any state the override has just
            // set.
            OnPointerDown(pos);
            MouseDownEvent.Invoke(pos);
        }

        public virtual void OnPointerDown(Vector2 pos)
        {

        }

        public void MouseMove(Vector2 offset)
        {
            OnPointerMove(offset);
            MouseMoveEvent.Invoke(offset);
        }

        public virtual void OnPointerMove(Vector2 offset)
        {

        }

        public void MouseUp(Vector2 offset)
        {
            OnPointerUp(offset);
            MouseUpEvent.Invoke(offset);
        }
        public virtual void OnPointerUp(Vector2 offset)
        {

        }

        #endregion
    }
}
