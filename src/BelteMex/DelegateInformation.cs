/*
 * Serializable pairing of a component and a method name, which DelegateMethod turns into a typed
 * delegate through AppUtility.MakeDelegate; the result is null when either is unset.
 */
using UnityEngine;

namespace BelteMex
{
    [System.Serializable]
    public class DelegateInformation
    {
        public UnityEngine.Component Notify;
        public UnityEngine.Component TargetBehaviour;
        public string TargetMethod;

        public DelegateInformation()
        {
        }

        public TDelegate DelegateMethod<TDelegate>() where TDelegate : class
        {
            return AppUtility.MakeDelegate<TDelegate>(TargetBehaviour, TargetMethod);
        }
    }
}
