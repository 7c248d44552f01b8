// Stand-in for UnityEngine.Input: one touch, as UIPointer feeds it (stand-in only: SetTouch,
// ReleaseTouch), the mouse that follows it, and held keys (SetKey). What is fed takes effect at the start of the next frame, so a touch is Began in its
// first frame, Moved or Stationary while it stays, and Ended in the frame after its release.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        W = 119,
        LeftArrow = 276,
        LeftControl = 306
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

        /// <summary>Held keys (stand-in only: SetKey, which takes effect at once).</summary>
        public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }

        /// <summary>Stand-in only: presses or releases a key.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held) s_Keys.Add(key); else s_Keys.Remove(key);
        }

        // The mouse follows the touch, as Unity's mouse simulation does on a device: button 0 is
        // down in the touch's Began frame, held while it lasts, up in its Ended frame.
        public static Vector3 mousePosition { get { return s_Touch.position; } }
        public static bool GetMouseButton(int button) { return button == 0 && s_TouchCount > 0 && s_Touch.phase != TouchPhase.Ended; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_TouchCount > 0 && s_Touch.phase == TouchPhase.Began; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_TouchCount > 0 && s_Touch.phase == TouchPhase.Ended; }

        // What the feeders set.
        static bool s_TouchHeld;
        static Vector2 s_TouchPosition;

        // What this frame sees.
        static bool s_FrameTouch;
        static int s_TouchCount;
        static Touch s_Touch;

        static bool s_Hooked;

        public static int touchCount { get { return s_TouchCount; } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_TouchCount) throw new ArgumentException("Index out of bounds.");
            return s_Touch;
        }

        /// <summary>Stand-in only: one finger on the screen at this point from the next frame on.</summary>
        public static void SetTouch(Vector2 screenPosition)
        {
            Hook();
            s_TouchHeld = true;
            s_TouchPosition = screenPosition;
        }

        /// <summary>Stand-in only: lifts the finger (the next frame sees it Ended).</summary>
        public static void ReleaseTouch()
        {
            Hook();
            s_TouchHeld = false;
        }

        // No finger, no key (PlayerLoop.Reset).
        internal static void ResetState()
        {
            s_TouchHeld = s_FrameTouch = false;
            s_TouchCount = 0;
            s_Keys.Clear();
        }

        static void Hook()
        {
            if (s_Hooked) return;
            s_Hooked = true;
            PlayerLoop.BeforeFrame += Latch;
        }

        // Start of a frame: what was fed becomes what the frame sees.
        static void Latch()
        {
            if (s_TouchHeld)
            {
                Vector2 last = s_Touch.position;
                s_Touch = new Touch
                {
                    position = s_TouchPosition,
                    phase = !s_FrameTouch ? TouchPhase.Began : s_TouchPosition != last ? TouchPhase.Moved : TouchPhase.Stationary
                };
                s_FrameTouch = true;
                s_TouchCount = 1;
            }
            else if (s_FrameTouch)
            {
                s_Touch.phase = TouchPhase.Ended;
                s_FrameTouch = false;
                s_TouchCount = 1;
            }
            else
            {
                s_TouchCount = 0;
            }
        }
    }
}
