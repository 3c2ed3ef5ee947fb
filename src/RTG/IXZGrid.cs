/*
 * XZ grid contract exposing a world Plane and matrix, and a ray test that returns the hit distance
 * through t.
 */
using UnityEngine;

namespace RTG
{
    public interface IXZGrid
    {
        Plane WorldPlane { get; }
        Matrix4x4 WorldMatrix { get; }

        bool Raycast(Ray ray, out float t);
    }
}
