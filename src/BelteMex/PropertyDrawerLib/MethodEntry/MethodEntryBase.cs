/*
 * Abstract base for the method entries. It holds the serialized target (a component, optionally
 * its GameObject, and a method name) and the init, reset, DelegateType and IsEntrySet contract
 * that each entry implements.
 */
using UnityEngine;
using System;

namespace BelteMex.PropertyDrawerLib.MethodEntry
{
    [Serializable]
    public abstract class MethodEntryBase
    {

        public bool UseGameObject;
        public Component CurrentComponent;
        public string TargetMethod;
        

        public abstract Type DelegateType
        {
            get;
        }

        public abstract bool IsEntrySet
        {
            get;
        }


        public abstract void init();
		public abstract void reset();
        /// <summary>
        /// Chooses the object that methods are looked up on. With UseGameObject set it reads
        /// CurrentComponent.gameObject, so CurrentComponent must be assigned.
        /// </summary>
        protected UnityEngine.Object current
        {
            get
            {
                if (UseGameObject)
                {
                    return CurrentComponent.gameObject;
                }
                else
                {
                    return CurrentComponent;
                }
            }
        }
    }
}
