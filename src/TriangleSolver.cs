using UnityEngine;

/// <summary>
/// Solves the third vertex C of a triangle given the vertices A and B and the lengths a = |AC| and b = |BC|, in the
/// plane that holds A, B and the up direction. Of the two solutions, the side given at construction (1 toward up,
/// -1 away from it) is taken. Dir is the unit direction, in that plane and perpendicular to AB, from AB toward C.
/// Used to place the bellcranks of the machinery linkages.
/// </summary>
public class TriangleSolver
{
    private readonly float side;

    public Vector3 PointC { get; private set; }

    public Vector3 Dir { get; private set; }

    public TriangleSolver(float side)
    {
        this.side = side;
    }

    public void Update(Vector3 A, float a, Vector3 B, float b, Vector3 up)
    {
        Vector3 ab = B - A;
        float d = ab.magnitude;
        Vector3 e1 = ab / d;
        Vector3 normal = Vector3.Cross(e1, up).normalized;
        Dir = side * Vector3.Cross(normal, e1);

        float x = (a * a - b * b + d * d) / (2f * d);
        float h = (float)System.Math.Sqrt(Mathf.Max(0f, a * a - x * x));
        PointC = A + e1 * x + Dir * h;
    }
}
