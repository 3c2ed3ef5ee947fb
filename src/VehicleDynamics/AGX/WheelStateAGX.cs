/*
 * Wraps one AGX wheel rigid body as an IWheelState: steering angle, rolling angle, linear
 * velocity, spin rate and name are read live from the body, while the remaining tire and contact
 * values are auto-properties that hold whatever is assigned.
 */
using UnityEngine;
using VehiclePhysics;
using VehicleDynamics;
using VehicleDynamics.Components;
using AGXUnity;

namespace VehicleDynamics.AGX
{
    public class WheelStateAGX : IWheelState
    {
        private RigidBody wheelRigidBody = null;
        public WheelStateAGX(RigidBody wheelRigidBody)
        {
            this.wheelRigidBody = wheelRigidBody;
        }

        public bool Steerable { get; set; }

        public float steerAngle
        {
            get
            {
                   // The y component of the Euler angles of the body's native local rotation, in
                   // whatever units getAsEulerAngles returns.
                   return (float)wheelRigidBody.Native.getLocalRotation().getAsEulerAngles().y;
            }

            set
            {
            }
        }

        public float angularPosition
        {
            get
            {
                // The x component of the same Euler decomposition, taken as the wheel's rolling
                // position.
                return (float)wheelRigidBody.Native.getLocalRotation().getAsEulerAngles().x;
            }
        }

        public bool grounded { get; set; }
        public WheelHit hit { get; set; }
        public GroundMaterial groundMaterial { get; set; }
        public GroundMaterialHit lastGroundHit { get; set; }
        public float contactDepth { get; set; }
        public float suspensionCompression { get; set; }
        public float downforce { get; set; }
        public float weightRatio { get; set; }
        public float contactAngle { get; set; }
        public float contactSpeed { get; set; }
        public float damperForce { get; set; }
        public float lastContactDepth { get; set; }
        public Vector3 wheelVelocity
        {
            get
            {
                // The body's linear velocity, read on each access.
                return wheelRigidBody.LinearVelocity;
            }

            set
            {
            }
        }

        public Vector3 surfaceForce { get; set; }
        public Vector2 localWheelVelocity { get; set; }
        public Vector2 localSurfaceForce { get; set; }
        public Vector2 externalTireForce { get; set; }
        public float angularVelocity
        {
            get
            {
                // Projects the angular velocity onto the body's right axis to get the spin about
                // the axle: (5,0,0) with right (1,0,0) gives 5, and the sign follows the right
                // direction.
                return  Vector3.Dot(wheelRigidBody.AngularVelocity, wheelRigidBody.transform.right);
            }

            set
            {
            }
        }

        public Vector2 tireForce { get; set; }
        public float reactionTorque { get; set; }
        public Vector2 tireSlip { get; set; }
        public float combinedTireSlip { get; set; }
        public Vector2 lastTireForce { get; set; }
        public float driveTorque { get; set; }
        public float brakeTorque { get; set; }
        public string wheelColName
        {
            get
            {
                // The rigid body's object name identifies the wheel.
                return wheelRigidBody.name;
            }
        }
        public float normalizedload { get; set; }
    }
}
