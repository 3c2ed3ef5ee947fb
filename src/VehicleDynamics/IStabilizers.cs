using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The stabilizers (outriggers) of a machine.
    /// </summary>
    public interface IStabilizers
    {
        float LeftPositionRatio { get; }
        float RightPositionRatio { get; }
        Vector3 LeftPosition { get; }
        Vector3 RightPosition { get; }
        void SetLeftInput(float input);
        void SetRightInput(float input);
    }
}
