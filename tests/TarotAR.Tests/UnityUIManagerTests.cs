// UnityUIManager: the scene's instance is its Singleton from Start on, and keeps its values as the
// VariableManager it is.
using BelteMex.UnityUI;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    public class UnityUIManagerTests
    {
        [Fact]
        public void TheSceneInstanceBecomesTheSingleton()
        {
            PlayerLoop.Reset();
            var manager = new GameObject("Manager").AddComponent<UnityUIManager>();
            PlayerLoop.Step();
            Assert.Same(manager, UnityUIManager.Singleton);
            UnityUIManager.SetVar("page", 2);
            Assert.Equal(2, UnityUIManager.GetVar<int>("page"));
        }
    }
}
