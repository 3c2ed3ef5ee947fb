using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plane polygon helpers: the convex hull of a set of points (counterclockwise, by the monotone chain), and the area
/// and centroid of a polygon whose vertices are in order.
/// </summary>
public static class PolygonUtils
{
    /// <summary>
    /// Fills hull with the convex hull of the points, counterclockwise, without repeating the first point.
    /// </summary>
    public static void ConvexHull(List<Vector2> points, List<Vector2> hull)
    {
        hull.Clear();
        if (points.Count < 3)
        {
            hull.AddRange(points);
            return;
        }

        List<Vector2> sorted = new List<Vector2>(points);
        sorted.Sort((a, b) => a.x != b.x ? a.x.CompareTo(b.x) : a.y.CompareTo(b.y));

        // Lower hull, then upper hull.
        for (int i = 0; i < sorted.Count; i++)
        {
            while (hull.Count >= 2 && Cross(hull[hull.Count - 2], hull[hull.Count - 1], sorted[i]) <= 0)
            {
                hull.RemoveAt(hull.Count - 1);
            }
            hull.Add(sorted[i]);
        }
        int lowerCount = hull.Count + 1;
        for (int i = sorted.Count - 2; i >= 0; i--)
        {
            while (hull.Count >= lowerCount && Cross(hull[hull.Count - 2], hull[hull.Count - 1], sorted[i]) <= 0)
            {
                hull.RemoveAt(hull.Count - 1);
            }
            hull.Add(sorted[i]);
        }
        hull.RemoveAt(hull.Count - 1);
    }

    /// <summary>
    /// Area of the polygon (shoelace formula), whatever the direction of its vertices.
    /// </summary>
    public static float AreaOfSortedPolygon(List<Vector2> polygon)
    {
        return Mathf.Abs(SignedArea(polygon));
    }

    /// <summary>
    /// Centroid of the area of the polygon; the mean of its vertices when it has no area.
    /// </summary>
    public static Vector2 CalculateCentroid(List<Vector2> polygon)
    {
        int count = polygon.Count;
        if (count == 0)
        {
            return Vector2.zero;
        }

        float signedArea = SignedArea(polygon);
        if (Mathf.Approximately(signedArea, 0f))
        {
            Vector2 mean = Vector2.zero;
            foreach (Vector2 point in polygon)
            {
                mean += point;
            }
            return mean / count;
        }

        float cx = 0f;
        float cy = 0f;
        for (int i = 0; i < count; i++)
        {
            Vector2 p = polygon[i];
            Vector2 q = polygon[(i + 1) % count];
            float cross = p.x * q.y - q.x * p.y;
            cx += (p.x + q.x) * cross;
            cy += (p.y + q.y) * cross;
        }
        float factor = 1f / (6f * signedArea);
        return new Vector2(cx * factor, cy * factor);
    }

    private static float SignedArea(List<Vector2> polygon)
    {
        float sum = 0f;
        int count = polygon.Count;
        for (int i = 0; i < count; i++)
        {
            Vector2 p = polygon[i];
            Vector2 q = polygon[(i + 1) % count];
            sum += p.x * q.y - q.x * p.y;
        }
        return sum * 0.5f;
    }

    private static float Cross(Vector2 o, Vector2 a, Vector2 b)
    {
        return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
    }
}
