/*
 * Describes a drag source. It holds clone flags, a clone parent, a main-body reference and a drag
 * flag, all exposed to Lua. It also holds three callbacks (object destroyed, button down, button
 * up).
 */
using UnityEngine;
using SLua;
using System;

namespace BelteMex.UnityUI
{
    [AddComponentMenu("SELRENO/UnityUI/UIDragObject")]
    [CustomLuaClass(Inclusive = true)]
    public class UIDragObject : UIThisItem
    {
        [DoToLua]
        public bool IsClone = true;

        [DoToLua]
        public bool IsFirstClone;

        [DoToLua]
        public GameObject CloneParent;

        [DoToLua]
        public UIDragObject MainBody;

        [DoToLua]
        public bool Dragable = true;

        public DelegateInformation OnObjectDestroyInfo;
        public Action<UIDragObject> OnObjectDestroy;

        public bool IsButtonMode;

        public DelegateInformation OnButtonDownInfo;
        public Action<UIDragObject> OnButtonDown;

        public DelegateInformation OnButtonUpInfo;
        public Action<UIDragObject> OnButtonUp;


        public virtual void Awake()
        {
            // Awake overwrites all three Action fields with what each serialized
            // DelegateInformation returns, so values assigned earlier are replaced. Subclasses
            // that override Awake must call base.Awake to keep this.
            OnObjectDestroy = OnObjectDestroyInfo.DelegateMethod<Action<UIDragObject>>();
            OnButtonDown = OnButtonDownInfo.DelegateMethod<Action<UIDragObject>>();
            OnButtonUp = OnButtonUpInfo.DelegateMethod<Action<UIDragObject>>();
        }

        public virtual void Start()
        {

        }

        public virtual void Update()
        {

        }
    }
}
