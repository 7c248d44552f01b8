// Stand-in for UnityEngine.Events: UnityAction (0-2 arguments) and UnityEvent (0-2 arguments) with
// runtime listeners (AddListener / RemoveListener) and persistent listeners, the ones a scene sets in
// the inspector. Invoke calls the persistent listeners, then the runtime ones.
// Stand-in only: AddPersistentListener adds an inspector-style listener (copied by Instantiate with its
// target remapped).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Listeners live in two lists, and Invoke runs a copy of both (persistent first), so a
    /// listener added or removed during Invoke counts from the next call.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<Delegate> m_PersistentCalls = new List<Delegate>();
        [NonSerialized] List<Delegate> m_Calls = new List<Delegate>();

        protected void AddCall(Delegate call) { m_Calls.Add(call); }
        /// <summary>
        /// List.Remove drops only the first equal delegate, so a listener added twice stays once;
        /// Unity's RemoveListener removes every call with that target and method.
        /// </summary>
        protected void RemoveCall(Delegate call) { m_Calls.Remove(call); }
        protected void AddPersistentCall(Delegate call) { m_PersistentCalls.Add(call); }

        protected List<Delegate> Calls()
        {
            List<Delegate> all = new List<Delegate>(m_PersistentCalls);
            all.AddRange(m_Calls);
            return all;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void AddPersistentListener(UnityAction call) { AddPersistentCall(call); }

        public void Invoke()
        {
            foreach (Delegate d in Calls()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void AddPersistentListener(UnityAction<T0> call) { AddPersistentCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void AddPersistentListener(UnityAction<T0, T1> call) { AddPersistentCall(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Calls()) ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }
}
