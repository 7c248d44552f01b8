// Test fixture: a test class on a fresh player loop of fixed 1/60 s steps and an 800x600 screen, whose
// size is put back when the test is done.
using System;
using UnityEngine;

namespace TarotAR.Tests
{
    public abstract class ScreenScene : IDisposable
    {
        readonly int screenW = Screen.width, screenH = Screen.height;

        protected ScreenScene()
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
            Screen.width = 800;
            Screen.height = 600;
        }

        public void Dispose()
        {
            Screen.width = screenW;
            Screen.height = screenH;
        }
    }
}
