/*
 * Value pair of lane and point ids handed to a node's Expand call.
 */
namespace RouteCreator
{
    public struct ExpandStream
    {
        public int LaneId { get; set; }
        public int PointId { get; set; }

        public ExpandStream(int laneId, int pointId)
        {
            LaneId = laneId;
            PointId = pointId;
        }
    }
}
