namespace AStarAlgorithm
{
    /// <summary>
    /// Where a node stands in the search: not looked at yet, on the open list, or closed.
    /// </summary>
    public enum NodeState
    {
        Untested,
        Open,
        Closed
    }
}
