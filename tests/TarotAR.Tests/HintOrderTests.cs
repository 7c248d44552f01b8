// HintOrder shows its hint groups step by step: only the expected next step shows, Reset jumps, and
// the order of showing and hiding decides an object listed in two groups.
using BelteMex.Operation;
using UnityEngine;
using Xunit;
using static BelteMex.Operation.HintOrder;

namespace TarotAR.Tests
{
    public class HintOrderTests
    {
        readonly GameObject[] hints = new GameObject[4];

        HintOrder Make(ExcuteType type)
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
            for (int i = 0; i < hints.Length; i++) hints[i] = new GameObject("hint" + i);
            var order = new GameObject("order").AddComponent<HintOrder>();
            order.ExeType = type;
            // hint3 belongs to steps 1 and 2; Mixed sets the groups in list order, so the later group decides.
            order.HintOrderList = new[]
            {
                new HintGroup { Hints = new[] { hints[0] } },
                new HintGroup { Hints = new[] { hints[1], hints[3] } },
                new HintGroup { Hints = new[] { hints[2], hints[3] } },
            };
            PlayerLoop.Step();
            return order;
        }

        bool[] Shown() { return System.Array.ConvertAll(hints, h => h.activeSelf); }

        [Fact]
        public void HintsShowStepByStep()
        {
            var order = Make(ExcuteType.Mixed);
            Assert.Equal(new[] { true, false, false, false }, Shown());

            order.ShowHint(2);
            Assert.Equal(0, order.IndexNow);
            order.ShowHint(1);
            Assert.Equal(new[] { false, true, false, false }, Shown());

            order.Reset(0);
            Assert.Equal(new[] { true, false, false, false }, Shown());
            Assert.Equal(0, order.IndexNow);
        }

        [Theory]
        [InlineData(ExcuteType.Mixed, true)]
        [InlineData(ExcuteType.PriorityShow, true)]
        [InlineData(ExcuteType.PriorityHide, false)]
        public void AHintInTwoStepsFollowsTheOrder(ExcuteType type, bool shared)
        {
            var order = Make(type);
            order.ShowHint(1);
            order.ShowHint(2);
            Assert.True(hints[2].activeSelf);
            Assert.False(hints[1].activeSelf);
            Assert.Equal(shared, hints[3].activeSelf);
        }
    }
}
