/*
 * Binds a named method on a component, or on its GameObject, to a typed Action delegate with zero
 * to four parameters. Each class resolves its delegate in init through AppUtility.MakeDelegate.
 * When nothing is bound, it substitutes a static no-op, so Invoke never meets a null delegate.
 * Invoke and IsEntrySet call init lazily the first time, and reset clears and re-resolves after
 * the target fields change. IsEntrySet tells a real binding from the no-op by comparing func
 * against a freshly built delegate to that same no-op.
 */
using System;

namespace BelteMex.PropertyDrawerLib.MethodEntry
{
    /// <summary>
    /// Parameterless variant; the generic classes below follow the same steps with more arguments.
    /// </summary>
    [Serializable]
    public class ActionEntry : MethodEntryBase
    {
        bool inited = false;

        public override Type DelegateType
        {
            get
            {
                return typeof(Action);
            }
        }


        /// <summary>
        /// The fallback target. Because it is static, every delegate built from it compares equal,
        /// and IsEntrySet depends on that.
        /// </summary>
        private static void defaultFunc()
        { }

		public override void init ()
		{
			// The result stays cached in func until reset, so later changes to CurrentComponent,
			// UseGameObject or TargetMethod are not picked up without it.
			func = AppUtility.MakeDelegate<Action>( current, TargetMethod );
			if (func == null) {
				func = new Action (defaultFunc);
			}

			inited = true;
		}

        public void Invoke()
        {
            if (!inited)
            {
                init();
            }

            // func is non-null here, because init always leaves either the bound method or the
            // no-op.
            func();
        }



        public override bool IsEntrySet
        {
            get
            {
                if (!inited)
                {
                    init();
                }
                // Delegate equality compares target and method, so this is false exactly when the
                // no-op fallback is in place.
                return func != new Action(defaultFunc);
            }
        }



        /// <summary>
        /// Enrty does not trigger init, so it returns null until Invoke, IsEntrySet, init or reset
        /// has run.
        /// </summary>
        public Action Enrty
        {
            get
            {
                return func;
            }
        }


        private Action func;

		public override void reset ()
		{
			inited = false;
			func = null;
			// Resolves again at once rather than waiting for the next Invoke.
			init ();
		}
	}




    /// <summary>
    /// One-parameter variant. Invoke forwards its argument to the bound method, and the no-op
    /// ignores it.
    /// </summary>
    [Serializable]
    public class ActionEntry<T1> : MethodEntryBase
    {
        bool inited = false;

        public override Type DelegateType
        {
            get
            {
                return typeof(Action<T1>);
            }
        }


        static private void defaultFunc(T1 t1)
        { }



		public override void init ()
		{
			func = AppUtility.MakeDelegate<Action<T1>>( current, TargetMethod );

			if (func == null) {
				func = defaultFunc;
			}

			inited = true;
		}

        public void Invoke(T1 t1)
        {
            if (!inited)
            {
                init();
            }
            func(t1);
        }



        public override bool IsEntrySet
        {
            get
            {

                if (!inited)
                {
                    init();
                }
                return func != new Action<T1>(defaultFunc);
            }
        }



        public Action<T1> Enrty
        {
            get
            {
                return func;
            }
        }

        private Action<T1> func;

		public override void reset ()
		{
			inited = false;
			func = null;
			init ();
		}
	}

    /// <summary>
    /// Two-parameter variant with the same lazy binding and no-op fallback.
    /// </summary>
    [Serializable]
    public class ActionEntry<T1, T2> : MethodEntryBase
    {
        bool inited = false;

        public override Type DelegateType
        {
            get
            {
                return typeof(Action<T1, T2>);
            }
        }



        static private void defaultFunc(T1 t1, T2 t2)
        { }
        


		public override void init ()
		{
			func = AppUtility.MakeDelegate<Action<T1, T2>>( current, TargetMethod );
			if (func == null) {
				func = defaultFunc;
			}

			inited = true;
		}

        public void Invoke(T1 t1, T2 t2)
        {
            if (!inited)
            {
                init();
            }
            func(t1, t2);
        }



        public override bool IsEntrySet
        {
            get
            {
                if (!inited)
                {
                    init();
                }
                return func != new Action<T1, T2>(defaultFunc);
            }
        }



        public Action<T1, T2> Enrty
        {
            get
            {
                return func;
            }
        }

        private Action<T1, T2> func;

		public override void reset ()
		{
			inited = false;
			func = null;
			init ();
        }
    }

    /// <summary>
    /// Three-parameter variant. defaultFunc belongs to each closed generic type, so the IsEntrySet
    /// comparison uses the no-op for the same type arguments.
    /// </summary>
    [Serializable]
    public class ActionEntry<T1, T2, T3> : MethodEntryBase
    {
        bool inited = false;

        public override Type DelegateType
        {
            get
            {
                return typeof(Action<T1, T2, T3>);
            }
        }



        static private void defaultFunc(T1 t1, T2 t2, T3 t3)
        { }


		public override void init ()
		{
			func = AppUtility.MakeDelegate<Action<T1, T2, T3>>( current, TargetMethod );
			if (func == null) {
				func = defaultFunc;
			}

			inited = true;
		}

        public void Invoke(T1 t1, T2 t2, T3 t3)
        {
            if (!inited)
            {
                init();
            }
            func(t1, t2, t3);
        }



        public override bool IsEntrySet
        {
            get
            {
                if (!inited)
                {
                    init();
                }
                return func != new Action<T1, T2, T3>(defaultFunc);
            }
        }



        public Action<T1, T2, T3> Enrty
        {
            get
            {
                return func;
            }
        }

        private Action<T1, T2, T3> func;

		public override void reset ()
		{
			inited = false;
			func = null;
			init ();
		}
	}

    /// <summary>
    /// Four-parameter variant, the widest Action shape provided here.
    /// </summary>
    [Serializable]
    public class ActionEntry<T1, T2, T3, T4> : MethodEntryBase
    {
        bool inited = false;

        public override Type DelegateType
        {
            get
            {
                return typeof(Action<T1, T2, T3, T4>);
            }
        }



        static private void defaultFunc(T1 t1, T2 t2, T3 t3, T4 t4)
        { }


		public override void init ()
		{
			func = AppUtility.MakeDelegate<Action<T1, T2, T3, T4>>( current, TargetMethod );
			if (func == null) {
				func = defaultFunc;
			}

			inited = true;
		}

        public void Invoke(T1 t1, T2 t2, T3 t3, T4 t4)
        {
            if (!inited)
            {
                init();
            }
            func(t1, t2, t3, t4);
        }



        public override bool IsEntrySet
        {
            get
            {
                if (!inited)
                {
                    init();
                }
                return func != new Action<T1, T2, T3, T4>(defaultFunc);
            }
        }



        public Action<T1, T2, T3, T4> Enrty
        {
            get
            {
                return func;
            }
        }

        private Action<T1, T2, T3, T4> func;

		public override void reset ()
		{
			inited = false;
			func = null;
			init ();
		}
    }

}
