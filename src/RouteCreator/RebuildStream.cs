/*
 * Carries a rebuild index plus lane and point ids for rebuild calls; CreateOriginStream yields
 * index 0 with both ids at -1, the stream RouteCreatorManager starts each rebuild with.
 */
namespace RouteCreator
{
    public struct RebuildStream
    {
        public int RebuildIndex{ get; set; }
        public int LaneId { get; set; }
        public int PointId { get; set; }

        public RebuildStream(int rebuildIndex, int laneId, int pointId)
        {
            RebuildIndex = rebuildIndex;
            LaneId = laneId;
            PointId = pointId;
        }

        public static RebuildStream CreateOriginStream()
        {
            return new RebuildStream(0, -1, -1);
        }
    }
}
