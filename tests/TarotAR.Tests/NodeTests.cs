// AStarAlgorithm.Node: the costs of a grid node on its way to the end.
using AStarAlgorithm;
using Xunit;

namespace TarotAR.Tests
{
    public class NodeTests
    {
        [Fact]
        public void NodeCostsItsWayFromItsParentAndToTheEnd()
        {
            var end = new System.Drawing.Point(4, 5);
            var start = new Node(1, 1, true, end);
            var next = new Node(2, 2, true, end) { ParentNode = start };
            Assert.Equal((0f, 5f), (start.G, start.H));
            Assert.Equal(System.MathF.Sqrt(2), next.G, 5);
            Assert.Equal(System.MathF.Sqrt(2) + System.MathF.Sqrt(13), next.F, 5);
            Assert.Equal("2, 2: Untested", next.ToString());
        }
    }
}
