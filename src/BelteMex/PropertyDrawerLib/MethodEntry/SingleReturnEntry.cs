/*
 * Binds a method that returns one value of the kind named by ReturnType, optionally taking a
 * single string argument stored in Input. The delegate type is built at run time from ReturnType,
 * ObjectType and WithInput. init resolves it through AppUtility.MakeDelegate, and Invoke calls it
 * with DynamicInvoke and returns the result boxed. When nothing is bound there is no fallback
 * delegate; instead Invoke returns a zero value chosen by ReturnType.
 */
using UnityEngine;
using System;

namespace BelteMex.PropertyDrawerLib.MethodEntry
{
    [Serializable]
    public class SingleReturnEntry : MethodEntryBase
    {
        public ArgType ReturnType;
        /// <summary>
        /// Used only when ReturnType is not one of the listed value kinds, as a type name that
        /// Type.GetType must resolve.
        /// </summary>
        public string ObjectType;
        public bool WithInput = false;
        public string Input;

        bool inited = false;

        public SingleReturnEntry()
        {
        }


        /// <summary>
        /// Example: tp Float gives Func&lt;string, float&gt; when withInput is true, and
        /// Func&lt;float&gt; when it is false.
        /// </summary>
        public static System.Type GetDelegateType( ArgType tp, string retTypeString, bool withInput )
        {
            if (withInput)
            {
                switch (tp)
                {
                    case ArgType.Boolean:
                        return typeof(Func<string, bool>);
                    case ArgType.Float:
                        return typeof(Func<string, float>);
                    case ArgType.Integer:
                        return typeof(Func<string, int>);
                    case ArgType.String:
                        return typeof(Func<string, string>);
                    case ArgType.Vector2:
                        return typeof(Func<string, Vector2>);
                    case ArgType.Vector3:
                        return typeof(Func<string, Vector3>);
                    case ArgType.Vector4:
                        return typeof(Func<string, Vector4>);
                    case ArgType.Color:
                        return typeof(Func<string, Color>);
                    default:
                    // For Object and any other kind, the return type comes from retTypeString, so
                    // that name must resolve for MakeGenericType to build the delegate type.
                    Type retType = Type.GetType( retTypeString );
                    return typeof( Func<,> ).MakeGenericType( typeof( string ), retType );
                }
            }
            else
            {
                switch (tp)
                {
                    case ArgType.Boolean:
                        return typeof(Func<bool>);
                    case ArgType.Float:
                        return typeof(Func<float>);
                    case ArgType.Integer:
                        return typeof(Func<int>);
                    case ArgType.String:
                        return typeof(Func<string>);
                    case ArgType.Vector2:
                        return typeof(Func<Vector2>);
                    case ArgType.Vector3:
                        return typeof(Func<Vector3>);
                    case ArgType.Vector4:
                        return typeof(Func<Vector4>);
                    case ArgType.Color:
                        return typeof(Func<Color>);
                    default:
                    Type retType = Type.GetType( retTypeString );
                    return typeof( Func<> ).MakeGenericType( retType );
                }
            }
        }


        public override Type DelegateType
        {
            get
            {
                // Recomputed on each read, so changes to ReturnType, ObjectType or WithInput take
                // effect at the next init.
                return GetDelegateType( ReturnType, ObjectType, WithInput );
            }
        }

        public override void init()
        {
            // Unlike FunctionEntry, no fallback is installed, so func can stay null and IsEntrySet
            // then reports false.
            func = AppUtility.MakeDelegate(DelegateType, current, TargetMethod);

            inited = true;
        }

        public object Invoke()
        {
            if (!inited)
            {
                init();
            }

            if (func != null)
            {
                if (WithInput)
                {
                    // Input is passed as the only argument. DynamicInvoke goes through reflection
                    // and boxes value-type results.
                    return func.DynamicInvoke(Input);
                }
                else
                {
                    return func.DynamicInvoke();
                }
            }
            else
            {
                // Unbound values are false, 0.0f, 0, an empty string or a zero vector. The
                // Vector4, Color and Object kinds reach the default branch and give null.
                switch(ReturnType)
                {
                    case ArgType.Boolean:
                        return false;
                    case ArgType.Float:
                        return 0.0f;
                    case ArgType.Integer:
                        return 0;
                    case ArgType.String:
                        return "";
                    case ArgType.Vector2:
                        return Vector2.zero;
                    case ArgType.Vector3:
                        return Vector3.zero;
                    default:
                        return null;
                }
            }
        }

        public override bool IsEntrySet
        {
            get
            {
                if (!inited)
                {
                    init();
                }
                return !(func == null);
            }
        }

        public Delegate Enrty
        {
            get
            {
                return func;
            }
        }

        private Delegate func;

		public override void reset ()
		{
			inited = false;
			func = null;
			init ();
		}
    }

}
