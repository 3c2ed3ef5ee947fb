using UnityEngine;

namespace RouteCreator
{
    /// <summary>
    /// Leaf placed at a stored route position instead of a lane point.
    /// </summary>
    public class PointLeaf : Leaf
    {
        RoutePoint point;

        public void SetPointInfo(RoutePoint p)
        {
            point = p;
        }

        protected override Vector3 GetPosition()
        {
            return point.position;
        }
    }
}
