/*
 * Carries a source node with lane and point ids up the node tree; as a struct, SetUpstreamNode
 * changes only the caller's copy.
 */
namespace RouteCreator
{
    public struct Upstream
    {
        public Node Node { get; private set; }
        public int LaneId { get; set; }
        public int PointId { get; set; }
        public Upstream(Node node, int laneId, int pointId)
        {
            this.Node = node;
            LaneId = laneId;
            PointId = pointId;
        }

        public void SetUpstreamNode(Node node)
        {
            this.Node = node;
        }
    }
}
