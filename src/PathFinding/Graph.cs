using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathFinding
{
    /// <summary>
    /// A walking graph for passengers (the aisle of a bus, a bus stop): nodes at local positions of the object
    /// that holds the graph, the edges that join them, and the node of the door.
    /// </summary>
    [Serializable]
    public class Graph
    {
        [Serializable]
        public struct Edge
        {
            public int from;
            public int to;
        }

        public List<Vector3> nodes = new List<Vector3>();
        public List<Edge> edges = new List<Edge>();
        public int exitNode;
    }
}
