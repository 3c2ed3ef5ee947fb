// Stand-in for KDTree (the k-d tree class of Unity's procedural examples): MakeFromPoints builds a tree
// of the points (split at the median along x, y, z in turn); FindNearest gives the index of the point
// nearest to a position and its distance.
using System;
using UnityEngine;

public class KDTree
{
    private Vector3[] points;
    private Node root;

    private sealed class Node
    {
        internal int Index;
        internal int Axis;
        internal Node Low;
        internal Node High;
    }

    public static KDTree MakeFromPoints(params Vector3[] points)
    {
        var tree = new KDTree();
        tree.points = points;
        var indices = new int[points.Length];
        for (var i = 0; i < indices.Length; i++)
        {
            indices[i] = i;
        }
        tree.root = tree.Build(indices, 0, indices.Length, 0);
        return tree;
    }

    // index is -1 and distance infinite when the tree has no points.
    public void FindNearest(Vector3 point, out int index, out float distance)
    {
        var bestIndex = -1;
        var bestSquared = float.PositiveInfinity;
        Search(root, point, ref bestIndex, ref bestSquared);
        index = bestIndex;
        distance = (float)Math.Sqrt(bestSquared);
    }

    private Node Build(int[] indices, int start, int end, int depth)
    {
        if (start >= end)
        {
            return null;
        }
        var axis = depth % 3;
        Array.Sort(indices, start, end - start, new AxisComparer(points, axis));
        var median = start + (end - start) / 2;
        return new Node
        {
            Index = indices[median],
            Axis = axis,
            Low = Build(indices, start, median, depth + 1),
            High = Build(indices, median + 1, end, depth + 1)
        };
    }

    private void Search(Node node, Vector3 point, ref int bestIndex, ref float bestSquared)
    {
        if (node == null)
        {
            return;
        }
        var squared = (points[node.Index] - point).sqrMagnitude;
        if (squared < bestSquared)
        {
            bestSquared = squared;
            bestIndex = node.Index;
        }
        var offset = point[node.Axis] - points[node.Index][node.Axis];
        Search(offset < 0f ? node.Low : node.High, point, ref bestIndex, ref bestSquared);
        if (offset * offset < bestSquared)
        {
            Search(offset < 0f ? node.High : node.Low, point, ref bestIndex, ref bestSquared);
        }
    }

    private sealed class AxisComparer : System.Collections.Generic.IComparer<int>
    {
        private readonly Vector3[] points;
        private readonly int axis;

        internal AxisComparer(Vector3[] points, int axis)
        {
            this.points = points;
            this.axis = axis;
        }

        public int Compare(int a, int b)
        {
            return points[a][axis].CompareTo(points[b][axis]);
        }
    }
}
