/*
 * Nearest-point lookup on a route. A k-d tree is built once from the route's positions, and each
 * FindNearest stores the index, distance and route point of the closest position.
 */
using System.Linq;
using UnityEngine;

namespace RouteCreator
{
    public class NNRoute
    {
        public float Distance { get; private set; }
        public int Index { get; private set; }

        public RoutePoint NearestPoint { get; private set; }

        private readonly KDTree kdtree;
        private readonly Route route;

        public NNRoute(Route route)
        {
            // Until the first search, Index is -1, Distance is infinite and NearestPoint is unset.
            Distance = Mathf.Infinity;
            Index = -1;
            this.route = route;
            kdtree = KDTree.MakeFromPoints(route.Select((p) => p.position).ToArray());
        }

        public void FindNearest(Vector3 pt)
        {
            kdtree.FindNearest(pt, out int i, out float dist);
            Index = i;
            Distance = dist;
            NearestPoint = route[Index];
        }
    }
}
