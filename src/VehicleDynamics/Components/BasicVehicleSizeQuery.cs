/*
 * Implements IVehicleSizeQuery with fixed answers. All size properties stay at their default zero
 * values, and the center is the origin.
 */
using UnityEngine;

namespace VehicleDynamics.Components
{
    public class BasicVehicleSizeQuery : IVehicleSizeQuery
    {
        public Vector3 Size { get; }
        public Vector3 LocalCenter { get; }
        public Vector3 LocalFrontPosition { get; }
        public Vector3 LocalBackPosition { get; }
        public float Width { get; }
        public float Length { get; }
        public float Height { get; }
        public Bounds Bounds { get; }

        public Vector3 GetCenter()
        {
            return Vector3.zero;
        }

        public Vector3[] GetWorldCorners()
        {
            // A new array on each call, holding four unit direction vectors rather than measured
            // corner points.
            return new Vector3[] { Vector3.forward, Vector3.back, Vector3.left, Vector3.right };
        }
    }
}
