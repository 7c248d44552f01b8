// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the component's GameObject and
// Transform, GetComponent forwarding, enabled with OnEnable/OnDisable, and MonoBehaviour's coroutines
// (StartCoroutine runs to the first yield at once).
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : base.name; }
            set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

        // Runs Awake (first time active in a scene), OnEnable / OnDisable as the state now asks
        // (not while a scene builder runs: SceneManager wakes the scene when it is built).
        internal void Sync()
        {
            if (m_Destroyed || m_GameObject == null || SceneManagement.SceneManager.s_Building) return;
            bool live = m_GameObject.InScene && m_GameObject.activeInHierarchy;
            if (live && !m_Awoken && this is MonoBehaviour)
            {
                m_Awoken = true;
                PlayerLoop.CallMessage(this, "Awake");
                if (m_Destroyed) return;
                live = m_GameObject.InScene && m_GameObject.activeInHierarchy;
            }
            Behaviour b = this as Behaviour;
            if (b != null)
            {
                bool on = live && b.m_Enabled;
                if (on && !b.m_OnEnableCalled)
                {
                    b.m_OnEnableCalled = true;
                    PlayerLoop.CallMessage(this, "OnEnable");
                }
                else if (!on && b.m_OnEnableCalled)
                {
                    b.m_OnEnableCalled = false;
                    PlayerLoop.CallMessage(this, "OnDisable");
                }
            }
            if (!live && this is MonoBehaviour mb) Coroutine.StopAll(mb);
        }

        // OnDisable (if enabled) then OnDestroy (if it was awoken).
        internal void DestroyCallbacks()
        {
            Behaviour b = this as Behaviour;
            if (b != null && b.m_OnEnableCalled)
            {
                b.m_OnEnableCalled = false;
                PlayerLoop.CallMessage(this, "OnDisable");
            }
            if (m_Awoken)
            {
                m_Awoken = false;
                PlayerLoop.CallMessage(this, "OnDestroy");
            }
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            DestroyCallbacks();
            m_Destroyed = true;
            if (this is MonoBehaviour mb) Coroutine.StopAll(mb);
            if (m_GameObject != null) m_GameObject.m_Components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_OnEnableCalled;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Sync();
            }
        }

        public bool isActiveAndEnabled { get { return m_OnEnableCalled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (m_Destroyed || !m_GameObject.InScene || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        /// <summary>Starts the IEnumerator method of that name, public or private.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            System.Reflection.MethodInfo m = PlayerLoop.FindMethod(GetType(), methodName, null, true);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopAllCoroutines() { Coroutine.StopAll(this); }

        /// <summary>
        /// Only the IEnumerator overload is here; Unity's MonoBehaviour also has StopCoroutine
        /// overloads taking a method name or a Coroutine.
        /// </summary>
        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null) return;
            foreach (Coroutine c in Coroutine.Of(this))
                if (ReferenceEquals(c.m_Routine, routine)) Coroutine.Stop(c);
        }
    }
}
