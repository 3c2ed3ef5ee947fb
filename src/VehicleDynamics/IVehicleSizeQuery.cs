using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The size of a vehicle: its bounds, its front, back and center points.
    /// </summary>
    public interface IVehicleSizeQuery
    {
        Vector3 Size { get; }

        float Width { get; }

        float Length { get; }

        float Height { get; }

        Bounds Bounds { get; }

        Vector3 LocalCenter { get; }

        Vector3 LocalFrontPosition { get; }

        Vector3 LocalBackPosition { get; }

        Vector3 GetCenter();

        Vector3[] GetWorldCorners();
    }
}
