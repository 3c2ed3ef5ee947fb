/*
 * Read-only view of one wheel: every member is a getter, so code holding an IWheelState can
 * inspect the wheel's contact, suspension and tire values but never change them.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.Components
{
    /// <summary>
    /// State of a wheel of a vehicle: contact with the ground, suspension, velocities, forces and torques.
    /// </summary>
    public interface IWheelState
    {
        string wheelColName { get; }
        bool Steerable { get; }
        float steerAngle { get; }
        float angularPosition { get; }
        float angularVelocity { get; }

        bool grounded { get; }
        WheelHit hit { get; }
        GroundMaterial groundMaterial { get; }
        GroundMaterialHit lastGroundHit { get; }
        float contactDepth { get; }
        float lastContactDepth { get; }
        float contactAngle { get; }
        float contactSpeed { get; }

        float suspensionCompression { get; }
        float downforce { get; }
        float normalizedload { get; }
        float damperForce { get; }

        Vector3 wheelVelocity { get; }
        /// <summary>
        /// The local velocity and surface force are Vector2 while their world counterparts are
        /// Vector3, so implementers must give the local values as two components.
        /// </summary>
        Vector2 localWheelVelocity { get; }
        Vector3 surfaceForce { get; }
        Vector2 localSurfaceForce { get; }
        Vector2 externalTireForce { get; }
        Vector2 tireForce { get; }
        Vector2 lastTireForce { get; }
        /// <summary>
        /// Slip comes both as a two-component tireSlip and as the single scalar combinedTireSlip.
        /// </summary>
        Vector2 tireSlip { get; }
        float combinedTireSlip { get; }

        float reactionTorque { get; }
        float driveTorque { get; }
        float brakeTorque { get; }
    }
}
