using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Traffic service of the debug scenes: traffic whatever the scenario, and the user's lane drawn in the editor.
    /// </summary>
    public class DebugTrafficService : TrafficService
    {
        protected override bool HasTraffic()
        {
            return true;
        }

        private void OnDrawGizmos()
        {
            LaneInfo laneInfo = CurrentLaneInfo();
            if (laneInfo == null)
            {
                return;
            }

            Gizmos.color = Color.cyan;
            TSPoints[] points = laneInfo.Connector == null ? laneInfo.Lane.points : laneInfo.Connector.points;
            for (int i = 1; i < points.Length; i++)
            {
                Gizmos.DrawLine(points[i - 1].point, points[i].point);
            }
        }
    }
}
