/*
 * Holds one grid cell for an A* style search: its location, walkability, search state and path
 * costs. H is fixed at construction as the straight-line distance to the end point. G is
 * recomputed whenever ParentNode is set, so F = G + H follows the current parent chain.
 */
using System;
using System.Drawing;

namespace AStarAlgorithm
{
    public class Node
    {
        public Node(int x, int y, bool isWalkable, Point endLocation)
        {
            this.Location = new Point(x, y);
            this.State = NodeState.Untested;
            this.IsWalkable = isWalkable;
            // H uses the same Euclidean distance as single steps, e.g. (0,0) to an end of (3,4)
            // gives 5.
            this.H = GetTraversalCost(this.Location, endLocation);
            this.G = 0;
        }

        private Node parentNode;
        public Node ParentNode
        {
            get
            {
                return this.parentNode;
            }
            set
            {
                this.parentNode = value;
                // Setting a parent accumulates cost, e.g. a parent with G 2 one diagonal step away
                // gives G of about 3.414.
                this.G = this.parentNode.G + GetTraversalCost(this.Location, this.parentNode.Location);
            }
        }

        public Point Location { get; private set; }
        public bool IsWalkable { get; set; }
        public float G { get; private set; }
        public float H { get; private set; }

        public float F
        {
            get
            {
                return this.G + H;
            }
        }

        public NodeState State { get; set; }

        internal static float GetTraversalCost(Point location, Point otherLocation)
        {
            float deltaX = otherLocation.X - location.X;
            float deltaY = otherLocation.Y - location.Y;

            return (float)Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY));
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}: {2}", this.Location.X, this.Location.Y, this.State);
        }
    }
}
