// Arrow3DSimple turns its arrow from the start point to the end point and sizes its head and body.
using BelteMex.GUITool;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    public class Arrow3DSimpleTests
    {
        /// <summary>
        /// Near relies on Vector3's == operator, which in UnityEngine counts vectors as equal when
        /// they differ by less than a small tolerance, so float rounding in the computed positions
        /// and scales does not fail the comparison.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual) { Assert.True(expected == actual, expected + " != " + actual); }

        [Fact]
        public void ArrowSpansTheTwoPoints()
        {
            // The player loop is shared by the whole test process, so Reset clears objects and
            // timing left by earlier tests before this one's single Step.
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
            Transform Part(string name, Vector3 at)
            {
                var t = new GameObject(name).transform;
                t.position = at;
                return t;
            }
            var go = new GameObject("arrow");
            // The object stays inactive while its fields are filled, so with AutoInit set the
            // component starts up only at SetActive(true), with every part already assigned.
            go.SetActive(false);
            var arrow = go.AddComponent<Arrow3DSimple>();
            arrow.StartPoint = Part("start", new Vector3(1, 0, 0));
            arrow.EndPoint = Part("end", new Vector3(5, 0, 0));
            arrow.Up = Part("up", Vector3.zero);
            arrow.Arrow = go.transform;
            arrow.Head = Part("head", Vector3.zero);
            arrow.Head.SetParent(go.transform, false);
            arrow.Body = Part("body", Vector3.zero);
            arrow.Body.SetParent(go.transform, false);
            arrow.ScaleAxis = Arrow3DSimple.AxisType.Z;
            arrow.HeadLength = 0.5f;
            arrow.FixedRateLength = 2;
            arrow.HeadScale = arrow.BodyScale = 1;
            arrow.AutoInit = true;
            go.SetActive(true);
            PlayerLoop.Step();

            Near(Vector3.right, go.transform.forward);
            // Worked numbers: start (1,0,0) to end (5,0,0) is 4 long; the 0.5 head is centred 0.25
            // before the end at x = 4.75, and the body fills the other 3.5, centred at 1 + 1.75 =
            // 2.75. Because ScaleAxis is Z, these lengths appear as the z of each local scale.
            Near(new Vector3(4.75f, 0, 0), arrow.Head.position);
            Near(new Vector3(2.75f, 0, 0), arrow.Body.position);
            Near(new Vector3(1, 1, 0.5f), arrow.Head.localScale);
            Near(new Vector3(1, 1, 3.5f), arrow.Body.localScale);

            // Shorter than FixedRateLength: the head keeps its share, 0.5 / 2 of the length.
            arrow.EndPoint.position = new Vector3(1, 1, 0);
            // UpdateData recomputes at once, with no Step. The new span from (1,0,0) to (1,1,0) is
            // 1, under FixedRateLength 2, so the head gets 0.5 × 1 / 2 = 0.25 and the body the
            // remaining 0.75.
            arrow.UpdateData();
            Assert.Equal(0.25f, arrow.Head.localScale.z, 4);
            Assert.Equal(0.75f, arrow.Body.localScale.z, 4);
        }
    }
}
