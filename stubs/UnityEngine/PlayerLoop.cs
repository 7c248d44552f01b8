// Stand-in for Unity's player loop (stand-in only; the example and the tests drive it). One Step() is
// one frame: BeforeFrame, Time advances, pending scene loads, Start of new scripts, FixedUpdate(s) with
// their WaitForFixedUpdate coroutines, OnMouseDown on the collider under a new press, Update, async scene loads, coroutines, legacy Animations, LateUpdate, OnGUI,
// WaitForEndOfFrame coroutines, then pending Destroy. Messages are found by name, public or private.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        /// <summary>Sleep so that frames follow real time (60 frames a second, or FixedDeltaTime).</summary>
        public static bool RealTimePacing = true;

        /// <summary>Game seconds per frame; null = the real time elapsed since the last frame.</summary>
        public static float? FixedDeltaTime;

        /// <summary>Raised at the start of every frame, after Time has advanced (input feeders hook in).</summary>
        public static event Action BeforeFrame;

        const double PacedFrame = 1.0 / 60.0;

        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        static double s_LastFrame = -1;
        static float s_FixedAccumulator;

        struct PendingDestroy
        {
            public Object target;
            public float time;
        }

        static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();

        public static void Step()
        {
            double now = s_Clock.Elapsed.TotalSeconds;
            if (RealTimePacing && s_LastFrame >= 0)
            {
                double wait = s_LastFrame + (FixedDeltaTime ?? PacedFrame) - now;
                if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
                now = s_Clock.Elapsed.TotalSeconds;
            }
            float dt = FixedDeltaTime ?? (s_LastFrame < 0 ? (float)PacedFrame : (float)Math.Min(now - s_LastFrame, Time.maximumDeltaTime));
            s_LastFrame = now;

            Time.BeginFrame(dt);
            if (BeforeFrame != null) BeforeFrame();
            SceneManager.LoadPending();
            RunStarts();

            s_FixedAccumulator += Time.deltaTime;
            while (s_FixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixedStep();
                CallAll("FixedUpdate");
                Coroutine.ResumeFixedUpdate();
                Time.EndFixedStep();
            }

            SendMouseEvents();
            CallAll("Update");
            SceneManager.UpdateAsync();
            Coroutine.ResumeUpdate();
            Animation.AdvanceAll(Time.deltaTime);
            CallAll("LateUpdate");
            CallAll("OnGUI");
            Coroutine.ResumeEndOfFrame();
            RunDestroys();
        }

        // Unity's mouse events on colliders: in the frame the button goes down, OnMouseDown goes to the
        // scripts of the object whose collider the main camera's ray through the mouse hits first.
        static void SendMouseEvents()
        {
            Camera camera = Input.GetMouseButtonDown(0) ? Camera.main : null;
            RaycastHit hit;
            if (camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit))
                hit.collider.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Runs frames until the given seconds of (unscaled) game time have passed.</summary>
        public static void RunFor(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            do Step(); while (Time.unscaledTime < end);
        }

        /// <summary>Runs frames until done() is true (true) or the timeout in game seconds passes (false).</summary>
        public static bool RunUntil(Func<bool> done, float timeoutSeconds = 30f)
        {
            if (done()) return true;
            float end = Time.unscaledTime + timeoutSeconds;
            while (Time.unscaledTime < end)
            {
                Step();
                if (done()) return true;
            }
            return false;
        }

        /// <summary>Destroys every object and clears the scene, time, input and coroutine state.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.s_SceneObjects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null) go.DestroyNow();
            GameObject.s_SceneObjects.Clear();
            foreach (PendingDestroy d in s_Destroys) d.target.m_Destroyed = true;
            s_Destroys.Clear();
            Coroutine.Clear();
            SceneManager.ResetState();
            Resources.ResetState();
            Input.ResetState();
            EventSystems.UIPointer.ResetState();
            Time.ResetState();
            s_LastFrame = -1;
            s_FixedAccumulator = 0f;
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new PendingDestroy { target = obj, time = delay > 0f ? Time.time + delay : float.NegativeInfinity });
        }

        static void RunDestroys()
        {
            if (s_Destroys.Count == 0) return;
            PendingDestroy[] due = s_Destroys.FindAll(d => d.time <= Time.time).ToArray();
            s_Destroys.RemoveAll(d => d.time <= Time.time);
            foreach (PendingDestroy d in due)
                if (!d.target.m_Destroyed) d.target.DestroyNow();
        }

        // ---- messages ----

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.m_Started || !mb.m_OnEnableCalled || mb.m_Destroyed) continue;
                mb.m_Started = true;
                CallMessage(mb, "Start");
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (mb.m_Started && mb.m_OnEnableCalled && !mb.m_Destroyed) CallMessage(mb, message);
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.s_SceneObjects)
                foreach (Component c in go.m_Components)
                    if (c is MonoBehaviour mb && mb.m_OnEnableCalled) list.Add(mb);
            return list;
        }

        // Calls a parameterless message by name; a message returning IEnumerator runs as a coroutine.
        internal static void CallMessage(Component c, string name)
        {
            MethodInfo m = FindMethod(c.GetType(), name, null, true);
            if (m == null) return;
            object result = Invoke(c, m, null);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && c is MonoBehaviour mb) mb.StartCoroutine(routine);
        }

        static readonly Dictionary<(Type, string, Type, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, Type, bool), MethodInfo>();

        // An instance method by name declared on the type or a base below MonoBehaviour, public or
        // private, taking no parameter or one parameter that can take the value. The answer depends
        // only on the types, so it is looked up once for each.
        internal static MethodInfo FindMethod(Type type, string name, object value, bool noParameters = false)
        {
            var key = (type, name, value == null ? null : value.GetType(), noParameters);
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            MethodInfo zero = null, one = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && zero == null) zero = m;
                    else if (ps.Length == 1 && one == null && (value == null || ps[0].ParameterType.IsInstanceOfType(value))) one = m;
                }
            }
            found = noParameters ? zero : value != null ? one ?? zero : zero ?? one;
            s_Methods[key] = found;
            return found;
        }

        // Invokes; an exception is logged (as Unity does) instead of thrown.
        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
