// Stand-in for UnityEngine.Rigidbody, ForceMode, RigidbodyConstraints and RigidbodyInterpolation (Unity
// engine): a holder of the body's settings and velocities. There is no solver: forces move nothing;
// MovePosition/MoveRotation and position/rotation place the transform. The relative torques given to it are recorded
// (relativeTorques), so that what the project computes can be seen.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeRotationZ = 64,
        FreezeRotation = 112
    }

    public enum RigidbodyInterpolation
    {
        None = 0,
        Interpolate = 1
    }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;

        public float drag { get; set; }

        public float angularDrag { get; set; } = 0.05f;

        public Vector3 velocity { get; set; }

        public Vector3 angularVelocity { get; set; }

        public float maxAngularVelocity { get; set; } = 7f;

        public float maxDepenetrationVelocity { get; set; } = 1e32f;

        public bool isKinematic { get; set; }

        public bool useGravity { get; set; } = true;

        public bool detectCollisions { get; set; } = true;

        public RigidbodyInterpolation interpolation { get; set; }

        public RigidbodyConstraints constraints { get; set; }

        // Unity computes these from the colliders unless they are set; here they are what was set.
        public Vector3 centerOfMass { get; set; }

        public Vector3 inertiaTensor { get; set; } = Vector3.one;

        public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set
            {
                constraints = value
                    ? constraints | RigidbodyConstraints.FreezeRotation
                    : constraints & ~RigidbodyConstraints.FreezeRotation;
            }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        // No solver: a force or torque moves nothing.
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
        }

        public readonly System.Collections.Generic.List<(Vector3 torque, ForceMode mode)> relativeTorques = new System.Collections.Generic.List<(Vector3 torque, ForceMode mode)>();

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            relativeTorques.Add((torque, mode));
        }

        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddRelativeTorque(new Vector3(x, y, z), mode);
        }

        // No solver: there is no simulation to put the body out of.
        public void Sleep()
        {
        }
    }
}
