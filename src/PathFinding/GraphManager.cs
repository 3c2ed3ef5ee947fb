/*
 * Turns a Graph stored in local coordinates into walking paths in world space. FindPath snaps both
 * endpoints to their nearest nodes, runs Dijkstra between them, converts the node indices to world
 * points through root and appends the exact target. An empty or missing graph falls back to
 * walking straight to the target, and the exit falls back to the root's position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PathFinding
{
    /// <summary>
    /// Finds the walking paths of a passenger section over its Graph, placed in the world by the section's transform:
    /// the shortest way (Dijkstra over the edges) between the nodes nearest to two points, and the way out by the door.
    /// </summary>
    public class GraphManager
    {
        private readonly Graph graph;
        private readonly Transform root;

        public GraphManager(Graph graph, Transform root)
        {
            this.graph = graph;
            this.root = root;
        }

        public bool IsEmpty
        {
            // Checked before any node access, since NearestNode and ShortestPath assume at least
            // one node.
            get { return graph == null || graph.nodes.Count == 0; }
        }

        public Vector3 ExitPosition
        {
            get { return IsEmpty ? root.position : NodePosition(graph.exitNode); }
        }

        public Vector3 NodePosition(int index)
        {
            // Nodes are local to root, so moving or rotating the root moves every path with it.
            return root.TransformPoint(graph.nodes[index]);
        }

        /// <summary>
        /// The world points to walk from "from" to "to": the graph nodes in between, then "to".
        /// </summary>
        public List<Vector3> FindPath(Vector3 from, Vector3 to)
        {
            List<Vector3> path = new List<Vector3>();
            if (!IsEmpty)
            {
                foreach (int node in ShortestPath(NearestNode(from), NearestNode(to)))
                {
                    path.Add(NodePosition(node));
                }
            }

            // The exact target comes last, after the node nearest to it; with an empty graph it is
            // the whole path.
            path.Add(to);
            return path;
        }

        /// <summary>
        /// The world points to walk from "from" to the door.
        /// </summary>
        public List<Vector3> FindPathToExit(Vector3 from)
        {
            return FindPath(from, ExitPosition);
        }

        private int NearestNode(Vector3 position)
        {
            int nearest = 0;
            float minDistance = float.MaxValue;
            for (int i = 0; i < graph.nodes.Count; i++)
            {
                float distance = Vector3.Distance(NodePosition(i), position);
                // Strict less-than keeps the lower index when two nodes are equally near.
                if (distance < minDistance)
                {
                    minDistance = distance;
                    nearest = i;
                }
            }

            return nearest;
        }

        private List<int> ShortestPath(int start, int end)
        {
            int count = graph.nodes.Count;
            float[] distances = new float[count];
            int[] previous = new int[count];
            bool[] visited = new bool[count];
            for (int i = 0; i < count; i++)
            {
                distances[i] = float.MaxValue;
                previous[i] = -1;
            }
            distances[start] = 0;

            for (int step = 0; step < count; step++)
            {
                int current = -1;
                for (int i = 0; i < count; i++)
                {
                    // A linear scan picks the nearest unvisited reached node, so the search costs
                    // about nodes × (nodes + edges) steps.
                    if (!visited[i] && distances[i] < float.MaxValue && (current < 0 || distances[i] < distances[current]))
                    {
                        current = i;
                    }
                }

                // Stops once the end is settled, or when no unvisited node has been reached.
                if (current < 0 || current == end)
                {
                    break;
                }

                visited[current] = true;
                foreach (Graph.Edge edge in graph.edges)
                {
                    // Edges are undirected: an edge counts from either of its ends.
                    int next = edge.from == current ? edge.to : edge.to == current ? edge.from : -1;
                    if (next < 0 || visited[next])
                    {
                        continue;
                    }

                    // Edge lengths are measured between local node positions, not world ones.
                    float distance = distances[current] + Vector3.Distance(graph.nodes[current], graph.nodes[next]);
                    if (distance < distances[next])
                    {
                        distances[next] = distance;
                        previous[next] = current;
                    }
                }
            }

            List<int> path = new List<int>();
            // If the end was never reached, the path is just the end node, so the walker heads
            // straight there.
            if (distances[end] == float.MaxValue)
            {
                path.Add(end);
                return path;
            }

            // Follows previous back from end to start, whose previous stays -1. Example: nodes
            // (0,0,0), (1,0,0), (1,1,0), edges 0-1 and 1-2, start 0, end 2: distances 0, 1, 2;
            // previous of 2 is 1, of 1 is 0, giving [0,1,2].
            for (int node = end; node >= 0; node = previous[node])
            {
                path.Insert(0, node);
            }

            return path;
        }
    }
}
