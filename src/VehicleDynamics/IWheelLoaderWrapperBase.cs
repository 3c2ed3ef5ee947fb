using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// A machinery tool worked through a VPP wheel loader control: its lift (boom) and tilt (bucket) joints.
    /// </summary>
    public interface IWheelLoaderWrapperBase
    {
        void SetLiftInput(float input);
        void SetTiltInput(float input);
        Quaternion LiftLocalRotation { get; }
        Quaternion TiltLocalRotation { get; }
    }
}
