// DelegateInformation binds its target's method as a delegate.
using System;
using BelteMex;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    public class DelegateInformationTests
    {
        [Fact]
        public void DelegateMethodBindsTheTargetsMethod()
        {
            PlayerLoop.Reset();
            var target = new GameObject("target").AddComponent<EntryTarget>();
            var info = new DelegateInformation { TargetBehaviour = target, TargetMethod = "Twice" };
            // Twice on the target is expected to return 10 for 5, called through the bound Func.
            Assert.Equal(10, info.DelegateMethod<Func<int, int>>()(5));
            // An empty method name gives null instead of throwing, so callers have to check the
            // result.
            info.TargetMethod = "";
            Assert.Null(info.DelegateMethod<Func<int, int>>());
        }
    }
}
