/*
 * The fork is driven by float inputs for lift, tilt and both shifters and a bool for the tines,
 * and read back through Lift, Tilt, TiltSpeed and its Transform.
 */
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The fork of a vehicle.
    /// </summary>
    public interface IFork
    {
        void SetLiftInput(float liftInput);
        void SetTiltInput(float tiltInput);
        void SetSideShifter(float sideShifterInput);
        void SetForwardShifter(float forwardShifterInput);
        void SetTinesPoint(bool tinesPointsInput);
        Transform GetFork();
        float Lift { get; }
        float Tilt { get; }
        float TiltSpeed { get; }
    }
}
