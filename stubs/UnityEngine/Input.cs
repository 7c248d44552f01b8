// Stand-in for UnityEngine.Input: one touch, as UIPointer feeds it (stand-in only: SetTouch,
// ReleaseTouch). What is fed takes effect at the start of the next frame, so a touch is Began in its
// first frame, Moved or Stationary while it stays, and Ended in the frame after its release.
using System;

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

    public static class Input
    {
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
