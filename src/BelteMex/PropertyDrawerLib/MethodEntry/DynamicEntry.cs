/*
 * Binds a public instance method on the component or its GameObject by reflection, and calls it
 * with an untyped argument array. init looks the method up either by name alone or, when
 * MethodFeature holds a signature string, by an exact match on that string. Invoke resolves lazily
 * and passes its arguments through MethodInfo.Invoke. Unlike the typed entries there is no
 * fallback, so a failed lookup leaves method null.
 */
namespace BelteMex.PropertyDrawerLib.MethodEntry
{
    using System;
    using System.Reflection;

    [Serializable, SLua.CustomLuaClass( Inclusive = true )]
    public class DynamicEntry : MethodEntryBase
    {
        /// <summary>
        /// When set, this must equal MethodInfo.ToString() of the wanted overload, for example Void
        /// Foo(Int32) for a method Foo that takes an int.
        /// </summary>
        public string MethodFeature = null;

        bool inited = false;
        MethodInfo method = null;

        public override Type DelegateType
        {
            // No single delegate shape describes a method chosen by reflection, so this returns
            // null.
            get { return null; }
		}


        public override void init()
        {
            Type t = current.GetType();
            MethodInfo[] mis = t.GetMethods(BindingFlags.Instance | BindingFlags.Public);
            method = null;
            for (int i = 0; i < mis.Length; i++)
            {
                // 如果沒有Method Feature
                if (string.IsNullOrEmpty(MethodFeature))
                {
                    // By name alone, the first overload in GetMethods order wins, and that order
                    // should not be relied on when overloads exist.
                    if (mis[i].Name == TargetMethod)
                    {
                        method = mis[i];
                        break;
                    }
                }
                // 如果有Method Feature(儲存簽章)
                else
                {
                    if (mis[i].ToString() == MethodFeature)
                    {
                        method = mis[i];
                        break;
                    }
                }
            }
            inited = true;
        }

		// methods that call by Lua and argument is variant
 		[SLua.DoToLua]
        public object Invoke(params object[] param)
        {
            if (!inited)
            {
                init();
            }

            if (method != null)
            {
                // param must match the chosen method's parameter count and types, otherwise
                // MethodInfo.Invoke throws.
                return method.Invoke(current, param);
            }
            else
            {
                // A bound void method also returns null, so use IsEntrySet to tell the two cases
                // apart.
                return null;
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
                return method != null;
            }
        }

        public MethodInfo Enrty
        {
            get
            {
                return method;
			}
		}
	
		// method that call by Lua 
 		[SLua.DoToLua]
		public override void reset ()
		{
			inited = false;
			method = null;
			init ();
        }

    }

}
