/*
 * Binds a named method on a component, or on its GameObject, to a typed Func delegate with zero to
 * four parameters and a return type Ret. As with the Action entries, init resolves through
 * AppUtility.MakeDelegate and falls back to a static function that returns default(Ret). Invoke
 * and IsEntrySet initialise lazily, and reset re-resolves after the target changes. The small
 * non-generic classes at the end close both the Func and the Action generics over common types.
 */
using UnityEngine;
using System;


namespace BelteMex.PropertyDrawerLib.MethodEntry
{
    /// <summary>
    /// Parameterless variant; the wider classes below differ only in how many arguments they
    /// forward.
    /// </summary>
    [System.Serializable]
    public class FunctionEntry<Ret> : MethodEntryBase
    {
        bool inited = false;

        public override Type DelegateType
        {
            get
            {
                return typeof(Func<Ret>);
            }
        }



        /// <summary>
        /// Fallback when nothing is bound. It returns default(Ret), for example 0 for int, false
        /// for bool and null for string or UnityEngine.Object.
        /// </summary>
        static private Ret defaultFunc()
        {
            return default(Ret);
        }


		public override void init ()
		{
			// Whatever MakeDelegate returns is cached until reset, and a null result is replaced
			// by the fallback.
			func = AppUtility.MakeDelegate<Func<Ret>>( current, TargetMethod );
			if (func == null) {
				func = defaultFunc;
			}

			inited = true;
		}

        public Ret Invoke()
        {
            if (!inited)
            {
                init();
            }
            // Without a binding this yields default(Ret), the same as a bound method that returns
            // that value; check IsEntrySet to tell them apart.
            return func();
        }



        public override bool IsEntrySet
        {
            get
            {
                if (!inited)
                {
                    init();
                }
                // True only when func is not the fallback, because delegates to the same static
                // method with no target compare equal.
                return func != new Func<Ret>(defaultFunc);
            }
        }



        /// <summary>
        /// Not initialised on access, so this is null until init has run.
        /// </summary>
        public Func<Ret> Enrty
        {
            get
            {
                return func;
            }
        }


        private Func<Ret> func;

		public override void reset ()
		{
			inited = false;
			func = null;
			// Re-resolves immediately, so the next Invoke uses the new target.
			init ();
		}
	}




    /// <summary>
    /// One-argument variant; the fallback ignores its argument and returns default(Ret).
    /// </summary>
    [System.Serializable]
    public class FunctionEntry<T1, Ret> : MethodEntryBase
    {
        public override Type DelegateType
        {
            get
            {
                return typeof(Func<T1, Ret>);
            }
        }

        bool inited = false;


        static private Ret defaultFunc(T1 t1)
        {
            return default(Ret);
        }



		public override void init ()
		{
			func =  AppUtility.MakeDelegate<Func<T1, Ret>>( current, TargetMethod );

			if (func == null) {
				func = defaultFunc;
			}

			inited = true;
		}

        public Ret Invoke(T1 t1)
        {
            if (!inited)
            {
                init();
            }
            return func(t1);
        }



        public override bool IsEntrySet
        {
            get
            {

                if (!inited)
                {
                    init();
                }
                return func != new Func<T1, Ret>(defaultFunc);
            }
        }



        public Func<T1, Ret> Enrty
        {
            get
            {
                return func;
            }
        }

        private Func<T1, Ret> func;

		public override void reset ()
		{
			inited = false;
			func = null;
			init ();
		}
	}

    /// <summary>
    /// Two-argument variant with the same binding steps.
    /// </summary>
    [System.Serializable]
    public class FunctionEntry<T1, T2, Ret> : MethodEntryBase
    {
        static private Ret defaultFunc(T1 t1, T2 t2)
        {
            return default(Ret);
        }
        bool inited = false;

        public override Type DelegateType
        {
            get
            {
                return typeof(Func<T1, T2, Ret>);
            }
        }
		


		public override void init ()
		{
			func = AppUtility.MakeDelegate<Func<T1, T2, Ret>>( current, TargetMethod );
			if (func == null) {
				func = defaultFunc;
			}

			inited = true;
		}

        public Ret Invoke(T1 t1, T2 t2)
        {
            if (!inited)
            {
                init();
            }
            return func(t1, t2);
        }



        public override bool IsEntrySet
        {
            get
            {
                if (!inited)
                {
                    init();
                }
                return func != new Func<T1, T2, Ret>(defaultFunc);
            }
        }



        public Func<T1, T2, Ret> Enrty
        {
            get
            {
                return func;
            }
        }

        private Func<T1, T2, Ret> func;

		public override void reset ()
		{
			inited = false;
			func = null;
			init ();
		}
	}

    /// <summary>
    /// Three-argument variant with the same binding steps.
    /// </summary>
    [System.Serializable]
    public class FunctionEntry<T1, T2, T3, Ret> : MethodEntryBase
    {
        bool inited = false;

        public override Type DelegateType
        {
            get
            {
                return typeof(Func<T1, T2, T3, Ret>);
            }
        }

        static private Ret defaultFunc(T1 t1, T2 t2, T3 t3)
        {
            return default(Ret);
        }


		public override void init ()
		{
			func = AppUtility.MakeDelegate<Func<T1, T2, T3, Ret>>( current, TargetMethod );
			if (func == null) {
				func = defaultFunc;
			}

			inited = true;
		}

        public Ret Invoke(T1 t1, T2 t2, T3 t3)
        {
            if (!inited)
            {
                init();
            }
            return func(t1, t2, t3);
        }



        public override bool IsEntrySet
        {
            get
            {
                if (!inited)
                {
                    init();
                }
                return func != new Func<T1, T2, T3, Ret>(defaultFunc);
            }
        }



        public Func<T1, T2, T3, Ret> Enrty
        {
            get
            {
                return func;
            }
        }

        private Func<T1, T2, T3, Ret> func;

		public override void reset ()
		{
			inited = false;
			func = null;
			init ();
		}
	}

    /// <summary>
    /// Four-argument variant, the widest Func shape provided here.
    /// </summary>
    [System.Serializable]
    public class FunctionEntry<T1, T2, T3, T4, Ret> : MethodEntryBase
    {
        bool inited = false;

        static private Ret defaultFunc(T1 t1, T2 t2, T3 t3, T4 t4)
        {
            return default(Ret);
        }



        public override Type DelegateType
        {
            get
            {
                return typeof(Func<T1, T2, T3, T4, Ret>);
            }
        }


		public override void init ()
		{
			func = AppUtility.MakeDelegate<Func<T1, T2, T3, T4, Ret>>( current, TargetMethod );

			if (func == null) {
				func = defaultFunc;
			}

			inited = true;
		}

        public Ret Invoke(T1 t1, T2 t2, T3 t3, T4 t4)
        {
            if (!inited)
            {
                init();
            }
            return func(t1, t2, t3, t4);
        }



        public override bool IsEntrySet
        {
            get
            {
                if (!inited)
                {
                    init();
                }
                return func != new Func<T1, T2, T3, T4, Ret>(defaultFunc);
            }
        }



        public Func<T1, T2, T3, T4, Ret> Enrty
        {
            get
            {
                return func;
            }
        }

        private Func<T1, T2, T3, T4, Ret> func;

		public override void reset ()
		{
			inited = false;
			func = null;
			init ();
		}
	}



    /// <summary>
    /// These non-generic subclasses give fixed class names for common closed types, so fields can
    /// be declared without generic arguments. They add no behaviour of their own.
    /// </summary>
    [Serializable]
    public class BooleanFunction : FunctionEntry<bool>
    {
    }

    [Serializable]
    public class IntegerFunction : FunctionEntry<int>
    {
    }

    [Serializable]
    public class StringFunction : FunctionEntry<string>
    {
    }

    [Serializable]
    public class ObjectFunction : FunctionEntry<UnityEngine.Object>
    {
    }

    [Serializable]
    public class FloatFunction : FunctionEntry<float>
    {
    }

    [Serializable]
    public class BooleanAction : ActionEntry<bool>
    {
    }

    [Serializable]
    public class IntegerAction : ActionEntry<int>
    { }

    [Serializable]
    public class StringAction : ActionEntry<string>
    { }

    [Serializable]
    public class ObjectAction : ActionEntry<UnityEngine.Object>
    { }

    [Serializable]
    public class FloatAction : ActionEntry<float>
    { }
}
