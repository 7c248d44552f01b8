/*
 * Stores a serializable description of a method call and invokes it through reflection. The target
 * is either CurrentComponent or its GameObject. The method is chosen by its name plus the full
 * signature string kept in MethodInfo, generic definitions are closed with the type names in
 * GenericTypes, and each argument comes from a MethodCommandArgument. init resolves and caches the
 * MethodInfo, and Invoke resolves it on first use, gathers fresh argument values on every call and
 * invokes the method. After changing any target field, call reset, because the cached MethodInfo
 * is otherwise reused.
 */
using UnityEngine;
using System.Reflection;
using System;

namespace BelteMex.PropertyDrawerLib
{
    [Serializable]
    public class MethodCommand
    {

        public bool UseGameObject;
        public Component CurrentComponent;
        public string TargetMethod;
        public bool IsGenericTypeMaked;
        public string[] GenericTypes;
        public string MethodInfo;
        public MethodCommandArgument[] Arguments;
        public bool Folder;

        /// <summary>
        /// inited and mi cache the result of init until reset is called.
        /// </summary>
        private bool inited = false;

        MethodInfo mi = null;

        public MethodCommand()
        {
        }

        public void reset()
        {
            inited = false;
            mi = null;
            init();
        }

        private void init()
        {
            if (CurrentComponent != null && !string.IsNullOrEmpty(TargetMethod))
            {
                // Nothing is resolved while generic parameters exist that are not yet marked as
                // chosen, and inited stays false so a later call tries again. GenericTypes must
                // not be null here.
                if (this.GenericTypes.Length == 0 || IsGenericTypeMaked)
                {
                    Type[] paramsTp = new Type[Arguments.Length];
                    for (int i = 0; i < Arguments.Length; i++)
                    {
                        paramsTp[i] = Arguments[i].DataType;
                    }

                    object current;
                    if (UseGameObject)
                    {
                        current = CurrentComponent.gameObject;
                    }
                    else
                    {
                        current = CurrentComponent;
                    }

                    // Only public instance methods of the runtime type are searched, so static and
                    // non-public methods can never be selected.
                    MethodInfo[] mis = current.GetType().GetMethods( BindingFlags.Instance | BindingFlags.Public );
                    Type[] genTypes = new Type[GenericTypes.Length];
                    for (int i = 0; i < genTypes.Length; i++)
                    {
                        // Each entry must be a name that Type.GetType can resolve from here;
                        // otherwise that slot is null when the method is closed.
                        genTypes[i] = Type.GetType(GenericTypes[i]);
                    }
                    for (int i = 0; i < mis.Length; i++)
                    {
                        MethodInfo methodInfoItem = mis[i];
                        if (methodInfoItem.Name == TargetMethod )
                        {
                            // The signature is compared with the method as reflected, before any
                            // generic arguments are applied. This string is what tells apart
                            // overloads that share a name.
                            if (MethodInfo == methodInfoItem.ToString())
                            {
                                if (methodInfoItem.IsGenericMethodDefinition)
                                {

                                    methodInfoItem = methodInfoItem.MakeGenericMethod(genTypes);
                                }

                                mi = methodInfoItem;
                                break;
                            }
                        }
                    }

                    // inited is set even when no method matched; in that case mi stays null, and
                    // Invoke relies on a match having been found.
                    inited = true;
                }
            }
        }


        public object Invoke()
        {
            if (CurrentComponent != null && !string.IsNullOrEmpty(TargetMethod))
            {
                // Returns null without calling anything when the target is unset or generic types
                // are still pending. Callers cannot tell this apart from a method that returned
                // null.
                if (this.GenericTypes.Length == 0 || IsGenericTypeMaked)
                {
                    if (!inited)
                    {
                        init();
                    }

                    object[] argumentValues = new object[Arguments.Length];
                    for (int i = 0; i < Arguments.Length; i++)
                    {
                        // Function-supplied values are fetched again on every Invoke, so they
                        // reflect the state at call time rather than a stored value.
                        if (Arguments[i].FromFunctionReturn)
                        {
                            argumentValues[i] = Arguments[i].FunctionReturn.Invoke();
                        }
                        else
                        {
                            argumentValues[i] = Arguments[i].Value;
                        }
                    }

                    object current;
                    if (UseGameObject)
                    {
                        current = CurrentComponent.gameObject;
                    }
                    else
                    {
                        current = CurrentComponent;
                    }
                    return mi.Invoke(current, argumentValues);
                }
            }

            return null;
        }
    }
}
