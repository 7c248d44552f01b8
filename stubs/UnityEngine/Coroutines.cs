// Stand-in for Unity's coroutines: Coroutine (and the runner the player loop drives), YieldInstruction,
// CustomYieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, WaitUntil and
// AsyncOperation.
// Yields: null / a number / a bool / anything unknown = one frame; WaitForSeconds = scaled game time;
// WaitForEndOfFrame = the end of this frame; WaitForFixedUpdate = after the next fixed step; a
// CustomYieldInstruction waits while keepWaiting, an AsyncOperation while !isDone; a nested IEnumerator
// or a Coroutine runs to its end first.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { None, NextFrame, Seconds, EndOfFrame, FixedUpdate, Custom, Async, Nested }

        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done;
        Coroutine m_Child;
        readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        Wait m_Wait;
        object m_WaitObject;
        int m_WaitFrame;
        float m_WaitUntil;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            s_Running.Add(c);
            Advance(c);
            return c;
        }

        internal static List<Coroutine> Of(MonoBehaviour owner)
        {
            return s_Running.FindAll(c => c.m_Owner == owner);
        }

        internal static void Stop(Coroutine c)
        {
            if (c.m_Done) return;
            c.m_Done = true;
            s_Running.Remove(c);
            if (c.m_Child != null) Stop(c.m_Child);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in Of(owner)) Stop(c);
        }

        internal static void Clear()
        {
            foreach (Coroutine c in s_Running) c.m_Done = true;
            s_Running.Clear();
        }

        // Runs the routine until it waits or ends.
        static void Advance(Coroutine c)
        {
            if (c.m_Done) return;
            c.m_Wait = Wait.None;
            c.m_Child = null;
            while (true)
            {
                bool more;
                try
                {
                    more = c.m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (c.m_Done) return;
                if (!more)
                {
                    Finish(c);
                    return;
                }
                if (Schedule(c, c.m_Routine.Current)) return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            s_Running.Remove(c);
            foreach (Coroutine w in c.m_Waiters.ToArray())
                if (!w.m_Done && w.m_Wait == Wait.Nested && w.m_WaitObject == c) Advance(w);
            c.m_Waiters.Clear();
        }

        // Records what the coroutine waits for; false when it may go on at once.
        static bool Schedule(Coroutine c, object y)
        {
            c.m_WaitFrame = Time.frameCount;
            c.m_WaitObject = y;
            if (y == null) { c.m_Wait = Wait.NextFrame; return true; }
            if (y is WaitForSeconds ws)
            {
                c.m_Wait = Wait.Seconds;
                c.m_WaitUntil = Time.time + ws.m_Seconds;
                return true;
            }
            if (y is WaitForEndOfFrame) { c.m_Wait = Wait.EndOfFrame; return true; }
            if (y is WaitForFixedUpdate) { c.m_Wait = Wait.FixedUpdate; return true; }
            if (y is CustomYieldInstruction cy)
            {
                if (!cy.keepWaiting) return false;
                c.m_Wait = Wait.Custom;
                return true;
            }
            if (y is AsyncOperation ao)
            {
                if (ao.isDone) return false;
                c.m_Wait = Wait.Async;
                return true;
            }
            if (y is Coroutine other)
            {
                if (other.m_Done) return false;
                other.m_Waiters.Add(c);
                c.m_Wait = Wait.Nested;
                return true;
            }
            if (y is IEnumerator nested)
            {
                Coroutine child = new Coroutine(c.m_Owner, nested);
                s_Running.Add(child);
                Advance(child);
                if (child.m_Done || c.m_Done) return false;
                c.m_Child = child;
                c.m_WaitObject = child;
                child.m_Waiters.Add(c);
                c.m_Wait = Wait.Nested;
                return true;
            }
            c.m_Wait = Wait.NextFrame;
            return true;
        }

        // After Update: one-frame waits, seconds, custom instructions and async operations.
        internal static void ResumeUpdate()
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_Done) continue;
                bool go = false;
                switch (c.m_Wait)
                {
                    case Wait.NextFrame: go = Time.frameCount > c.m_WaitFrame; break;
                    case Wait.Seconds: go = Time.frameCount > c.m_WaitFrame && Time.time >= c.m_WaitUntil; break;
                    case Wait.Custom: go = !((CustomYieldInstruction)c.m_WaitObject).keepWaiting; break;
                    case Wait.Async: go = ((AsyncOperation)c.m_WaitObject).isDone; break;
                }
                if (go) Advance(c);
            }
        }

        internal static void ResumeFixedUpdate() { Resume(Wait.FixedUpdate); }

        internal static void ResumeEndOfFrame() { Resume(Wait.EndOfFrame); }

        static void Resume(Wait kind)
        {
            foreach (Coroutine c in s_Running.ToArray())
                if (!c.m_Done && c.m_Wait == kind) Advance(c);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    // A background operation; the coroutine runner waits while !isDone. Scene loads drive it from
    // SceneManager; other kinds (bundle requests) finish it through Complete.
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;

        /// <summary>
        /// Unity's AsyncOperation also has a completed event and a priority property, which this
        /// stub does not have.
        /// </summary>
        public virtual bool isDone { get { return m_IsDone; } }
        public virtual float progress { get { return m_Progress; } }
        public bool allowSceneActivation { get; set; } = true;

        internal void Complete()
        {
            if (m_IsDone) return;
            m_Progress = 1f;
            m_IsDone = true;
        }
    }
}
