// Stand-in for UnityEngine.Animation (the legacy animation component), AnimationState, AnimationClip and
// Animator. A clip is its name and length, with the curves and events set on it (below). The Animation
// holds a state for each of its clips (the default clip and its list, as the scene file holds them), named by the clip; the
// player loop advances the enabled states after Update's coroutines by deltaTime * speed. A state
// that runs past its end (or below 0 when played backwards) stops and rewinds to 0, as with the default
// wrap mode. The Animator keeps the state it was told to play and its speed.
// A clip may also hold curves (SetCurve: a float field of a component, or one axis of a vector field, on the
// Animation's object or a child by path) and events (AddEvent): each frame an enabled state writes its curves'
// values at its time and sends OnDidApplyAnimationProperties to the scripts it wrote to; then the events whose
// time the state passed this frame call their function by SendMessage on the Animation's object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Seconds; set by whoever makes the clip (there are no curves to measure).</summary>
        public float length { get; set; }

        internal readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        internal readonly List<(string path, Type type, string property, AnimationCurve curve)> m_Curves = new List<(string, Type, string, AnimationCurve)>();

        public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            m_Curves.RemoveAll(c => c.path == relativePath && c.type == type && c.property == propertyName);
            if (curve != null) m_Curves.Add((relativePath, type, propertyName, curve));
        }
    }

    public class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
    }

    public class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float length { get { return clip.length; } }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] AnimationClip[] m_Animations;
        [NonSerialized] List<AnimationState> m_States;

        /// <summary>The default clip.</summary>
        public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }

        public AnimationState this[string name]
        {
            get { return States().Find(s => s.name == name); }
        }

        public bool isPlaying { get { return States().Exists(s => s.enabled); } }

        /// <summary>Plays the default clip.</summary>
        public bool Play()
        {
            return m_Animation != null && Play(m_Animation.name);
        }

        public IEnumerator GetEnumerator() { return States().GetEnumerator(); }

        /// <summary>Plays the named clip from where its state stands, stopping the others.</summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in States())
                if (s != state) Rewind(s);
            state.enabled = true;
            return true;
        }

        /// <summary>Stops every state and rewinds it to the start.</summary>
        public void Stop()
        {
            foreach (AnimationState s in States()) Rewind(s);
        }

        static void Rewind(AnimationState s)
        {
            s.enabled = false;
            s.time = 0f;
        }

        List<AnimationState> States()
        {
            if (m_States != null) return m_States;
            m_States = new List<AnimationState>();
            List<AnimationClip> clips = new List<AnimationClip>(m_Animations ?? new AnimationClip[0]);
            if (m_Animation != null && !clips.Contains(m_Animation)) clips.Insert(0, m_Animation);
            foreach (AnimationClip c in clips)
                if (c != null) m_States.Add(new AnimationState { clip = c, name = c.name });
            return m_States;
        }

        internal static void AdvanceAll(float deltaTime)
        {
            foreach (GameObject go in GameObject.s_SceneObjects.ToArray())
                foreach (Component c in go.m_Components.ToArray())
                    if (c is Animation a && a.isActiveAndEnabled && a.m_States != null) a.Advance(deltaTime);
        }

        void Advance(float deltaTime)
        {
            var animated = new List<Component>();
            var due = new List<AnimationEvent>();
            foreach (AnimationState s in m_States)
            {
                if (!s.enabled) continue;
                float from = s.time;
                s.time += deltaTime * s.speed;
                Sample(s.clip, Mathf.Clamp(s.time, 0f, s.length), animated);
                bool ended = (s.speed > 0f && s.time >= s.length) || (s.speed < 0f && s.time <= 0f);
                float lo = Math.Min(from, s.time), hi = Math.Max(from, s.time);
                foreach (AnimationEvent e in s.clip.m_Events)
                    if (e.time >= lo && (e.time < hi || ended && e.time <= s.length) && s.time != from) due.Add(e);
                if (ended) Rewind(s);
            }
            foreach (Component c in animated) PlayerLoop.CallMessage(c, "OnDidApplyAnimationProperties");
            foreach (AnimationEvent e in due) gameObject.SendMessage(e.functionName, SendMessageOptions.RequireReceiver);
        }

        // Writes each curve's value at this time into its field ("Value" or "Vector.x") on the object at its path.
        void Sample(AnimationClip clip, float time, List<Component> animated)
        {
            foreach (var c in clip.m_Curves)
            {
                Transform t = c.path == "" ? transform : transform.Find(c.path);
                Component target = t == null ? null : t.gameObject.GetComponent(c.type);
                if (target == null) continue;
                string[] names = c.property.Split('.');
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                FieldInfo f = c.type.GetField(names[0], flags);
                if (f == null) continue;
                float v = c.curve.Evaluate(time);
                if (names.Length == 1) f.SetValue(target, v);
                else
                {
                    object boxed = f.GetValue(target);
                    boxed.GetType().GetField(names[1]).SetValue(boxed, v);
                    f.SetValue(target, boxed);
                }
                if (!animated.Contains(target)) animated.Add(target);
            }
        }
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;

        /// <summary>The state last played (stand-in only: there is no controller to run it).</summary>
        public string playingState { get; private set; }

        public void Play(string stateName)
        {
            playingState = stateName;
        }
    }
}
