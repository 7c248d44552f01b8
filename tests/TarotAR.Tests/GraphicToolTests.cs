// GraphicTool: BezierCurve and TimeBasedGraphDrawer set their line renderer's points; a TextEffect
// subclass changes the corners of each character of its Text when the Text's mesh is rebuilt.
using System.Collections.Generic;
using BelteMex.GraphicTool;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>Raises character i by 5 * i.</summary>
    public class RaiseLetters : TextEffect
    {
        /// <summary>
        /// -1 marks a hook that was never called. Both hooks are expected to receive the character
        /// count, 3.
        /// </summary>
        public int Before = -1, After = -1;
        public override void BeforeChangeVertex(int charCount) { Before = charCount; }
        public override void AfterChangeVertex(int charCount) { After = charCount; }
        /// <summary>
        /// Every corner of character index is raised by 5 * index, so the third character (index 2)
        /// goes up by 10.
        /// </summary>
        public override void OnChangeVertex(int index, ref UIVertex lb, ref UIVertex lt, ref UIVertex rt, ref UIVertex rb)
        {
            Vector3 up = new Vector3(0, 5 * index, 0);
            lb.position += up;
            lt.position += up;
            rt.position += up;
            rb.position += up;
        }
    }

    public class GraphicToolTests
    {
        public GraphicToolTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
        }

        [Fact]
        public void BezierCurveSamplesTheCurveThroughItsControlPoints()
        {
            var curve = new GameObject("curve").AddComponent<BezierCurve>();
            curve.Line = curve.gameObject.AddComponent<LineRenderer>();
            // A step of 0.25 samples t = 0, 0.25, 0.5, 0.75 and 1, which gives 5 points.
            curve.T_Step = 0.25f;
            curve.ControlPoints = new RectTransform[3];
            Vector2[] at = { new Vector2(0, 0), new Vector2(50, 100), new Vector2(100, 0) };
            for (int i = 0; i < 3; i++)
            {
                curve.ControlPoints[i] = new GameObject("p" + i, typeof(RectTransform)).GetComponent<RectTransform>();
                curve.ControlPoints[i].anchoredPosition = at[i];
            }

            curve.CreateCurve();
            Assert.Equal(5, curve.Line.positionCount);
            // At t = 0.5 the quadratic curve is 0.25·P0 + 0.5·P1 + 0.25·P2 = (0 + 25 + 25, 0 + 50
            // + 0) = (50, 50).
            Assert.Equal(new Vector3(50, 50, 0), curve.Line.GetPosition(2));
            Assert.Equal(new Vector3(100, 0, 0), curve.Line.GetPosition(4));
        }

        [Fact]
        public void GraphDrawsTheNewestSampleFirst()
        {
            var go = new GameObject("graph");
            // The object stays inactive until Curve, PointCount and Scale are set, so its
            // activation sees them.
            go.SetActive(false);
            var graph = go.AddComponent<TimeBasedGraphDrawer>();
            graph.Curve = go.AddComponent<LineRenderer>();
            graph.PointCount = 4;
            graph.Scale = new Vector2(2, 10);
            go.SetActive(true);

            graph.AddY(new[] { 1f, 2f, 3f });
            graph.UpdateLine();
            Assert.Equal(4, graph.Curve.positionCount);
            // The newest sample, 3, comes first at x = 0 with y = 3·10. The next, 2, is at x = 1·2
            // with y = 20.
            Assert.Equal(new Vector3(0, 30, 0), graph.Curve.GetPosition(0));
            Assert.Equal(new Vector3(2, 20, 0), graph.Curve.GetPosition(1));
            // Four points but three samples: the fourth point, at x = 3·2, has y 0.
            Assert.Equal(new Vector3(6, 0, 0), graph.Curve.GetPosition(3));
        }

        [Fact]
        public void TextEffectMovesEachCharacterOfTheText()
        {
            var go = new GameObject("label", typeof(RectTransform));
            go.SetActive(false);
            var text = go.AddComponent<Text>();
            text.text = "abc";
            var effect = go.AddComponent<RaiseLetters>();
            go.SetActive(true);

            List<UIVertex> mesh = text.RebuildMesh();
            Assert.Equal(3, effect.Before);
            Assert.Equal(3, effect.After);
            // 18 vertices are 3 characters of 6 each, two triangles per quad. The third character
            // therefore starts at index 12.
            Assert.Equal(18, mesh.Count);
            Assert.Equal(mesh[0].position.y + 10, mesh[12].position.y);
            // Vertices 14 and 15 are the same corner shared by the quad's two triangles. The
            // effect has to move both alike or the quad would split.
            Assert.Equal(mesh[14].position, mesh[15].position);

            effect.enabled = false;
            // With the effect disabled, a rebuild leaves the third character level with the first.
            Assert.Equal(mesh[0].position.y, text.RebuildMesh()[12].position.y);
        }
    }
}
