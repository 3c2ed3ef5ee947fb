/*
 * Orients a leaf along its lane. The rotation looks into the ground under the point and uses the
 * step toward the next lane point as its up hint.
 */
using UnityEngine;

namespace RouteCreator
{
    public class AlignLeaf : Leaf
    {
        protected override Quaternion GetRotation()
        {
            var point = GetPosition();
            var nextPoint = GetNextPosition();

            var up = CalculateUp(point);
            var forward = nextPoint - point;

            return Quaternion.LookRotation(up, forward);
        }

        private Vector3 GetNextPosition()
        {
            var points = lanes[LaneId].points;
            int nextPointId = PointId + 1;

            if (nextPointId < points.Length)
            {
                return points[nextPointId].point;
            }

            // At a lane's last point, with two or more points, the last segment's direction is
            // continued from this point. A lane with one point returns the world origin.
            if (PointId > 0)
            {
                return GetPosition() + (points[PointId].point - points[PointId - 1].point);
            }

            return Vector3.zero;
        }
    }
}
