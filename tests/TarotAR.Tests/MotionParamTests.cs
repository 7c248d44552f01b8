// The motion integrators step velocity and position under an acceleration sampled at the midpoint.
using System;
using BelteMex.Physic;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    public class MotionParamTests
    {
        [Fact]
        public void EachIntegratorStepsUnderAConstantAcceleration()
        {
            // The constructor takes acceleration, velocity and position, in that order.
            var d = new MotionParam1D_Double(0, 0, 0);
            // Traced for a step of 1 with acceleration 2: velocity goes from 0 to 2, and position
            // becomes 0 + (0 + 2) / 2 · 1 = 1, the mean of the old and new velocity.
            d.MotionSimulation(1, 1, x => 2);
            Assert.Equal((2.0, 2.0, 1.0), (d.Acceleration, d.Velocity, d.Position));
            var f = new MotionParam1D(0, 1, 0);
            f.MotionSimulation(0.5, 3, x => -2f);
            Assert.Equal((-2f, 0f, 0.25f), (f.Acceleration, f.Velocity, f.Position));
            var v2 = new MotionParam2D(Vector2.zero, new Vector2(1, 0), Vector2.zero);
            v2.MotionSimulation(1, 1, x => new Vector2(0, 2));
            Assert.Equal(new Vector2(1, 1), v2.Position);
            // Called through IMotionParam<Vector3> with a step of 2. Velocity becomes up · 2, and
            // position becomes one + (0 + 2up) / 2 · 2 = (1, 3, 1).
            IMotionParam<Vector3> v3 = new MotionParam3D(Vector3.zero, Vector3.zero, Vector3.one);
            v3.MotionSimulation(2, 1, x => Vector3.up);
            Assert.Equal(new Vector3(1, 3, 1), v3.Position);
            Assert.Equal(new Vector3(0, 2, 0), v3.Velocity);
        }

        [Fact]
        public void IterationsRefineTheMidpointAndNoneLeavesTheStateWithZeroAcceleration()
        {
            // A spring, a = -x, from rest at 1: the second pass samples at (0.995 + 1) / 2.
            var s = new MotionParam1D_Double(0, 0, 1);
            // Pass 1 samples a = -1 at x = 1, giving v = -0.1 and x = 0.995. Pass 2 samples at
            // 0.9975, giving a = -0.9975, v = -0.09975 and x = 1 - 0.09975 / 2 · 0.1 = 0.9950125.
            s.MotionSimulation(0.1, 2, x => -x);
            Assert.Equal(-0.9975, s.Acceleration, 9);
            Assert.Equal(0.9950125, s.Position, 9);

            var still = new MotionParam1D_Double(3, 1, 1);
            // With zero iterations, acceleration ends at 0 and velocity and position stay at 1.
            // This holds even though the starting acceleration is 3 and the function returns 5.
            still.MotionSimulation(1, 0, x => 5);
            Assert.Equal((0.0, 1.0, 1.0), (still.Acceleration, still.Velocity, still.Position));
        }
    }
}
