// Stand-in for Vehicle Physics Pro's VehicleBase and VehicleBehaviour (VehiclePhysics): the vehicle component with
// its data bus, wheels and blocks, and the components that work with it. A plain stand-in without a solver:
// enabling initializes the vehicle once (OnInitialize) and tells its behaviours (OnEnableVehicle); each fixed step
// runs the blocks' logic (DoUpdateBlocks, then DoUpdateData) and the behaviours' FixedUpdateVehicle; each frame
// runs their UpdateVehicle. The wheels find the ground under them when the vehicle is initialized and at a step after
// it has moved; the rest of what a solver would compute (speed, wheel states, impacts) is set by the host.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VehiclePhysics
{
    public class VehicleBase : MonoBehaviour
    {
        public enum WheelPos
        {
            Default = 0,
            Right = 1
        }

        public enum VehicleSleepCriteria
        {
            Relaxed,
            Strict
        }

        // What the solver knows of a wheel: set by the host (and by the code).
        public class WheelState
        {
            public VPWheelCollider wheelCol;
            public bool steerable;
            public float steerAngle;
            public bool grounded;
            public WheelHit hit;
            public GroundMaterial groundMaterial;
            public GroundMaterialHit lastGroundHit;
            public float contactDepth;
            public float lastContactDepth;
            public float suspensionCompression;
            public float suspensionLoad;
            public float normalizedLoad;
            public float contactAngle;
            public float contactSpeed;
            public float damperForce;
            public Vector3 wheelVelocity;
            public Vector3 surfaceForce;
            public Vector2 localWheelVelocity;
            public Vector2 localSurfaceForce;
            public Vector2 externalTireForce;
            public float angularVelocity;
            public Vector2 tireForce;
            public Vector2 lastTireForce;
            public float reactionTorque;
            public Vector2 tireSlip;
            public float combinedTireSlip;
            public float driveTorque;
            public float brakeTorque;
        }

        public readonly DataBus data = new DataBus();

        public VehicleSleepCriteria vehicleSleepCriteria = VehicleSleepCriteria.Relaxed;
        public float wheelSleepVelocity = 0.2f;

        public WheelState[] wheelState = new WheelState[0];
        protected Wheel[] wheels = new Wheel[0];

        private readonly List<VehicleBehaviour> behaviours = new List<VehicleBehaviour>();

        // Where the vehicle stood when its wheels last found their ground (none yet).
        private Vector3 groundPosition = new Vector3(float.NaN, float.NaN, float.NaN);

        // Raised by the host when the vehicle hits something (after setting the impact values below).
        public Action onImpact;
        public Action onRawCollision;

        public Vector3 localImpactPosition;
        public Vector3 localImpactVelocity;
        public Collider lastContactedCollider;

        public bool initialized { get; private set; }

        public Rigidbody cachedRigidbody { get; private set; }

        public Transform cachedTransform { get; private set; }

        // Forward speed in m/s, set by the host (no solver computes it).
        public float speed { get; set; }

        public int wheelCount
        {
            get { return wheelState.Length; }
        }

        protected virtual void OnEnable()
        {
            if (!initialized)
            {
                cachedTransform = transform;
                cachedRigidbody = GetComponent<Rigidbody>();
                OnInitialize();
                initialized = true;
                FindGround();
            }
            foreach (var behaviour in behaviours.ToArray())
            {
                behaviour.OnEnableVehicle();
            }
        }

        protected virtual void FixedUpdate()
        {
            if (!initialized)
            {
                return;
            }
            FindGround();
            foreach (var wheel in wheels)
            {
                wheel.brakeTorque = 0.0f;
            }
            DoUpdateBlocks();
            DoUpdateData();
            foreach (var behaviour in behaviours.ToArray())
            {
                if (behaviour.isActiveAndEnabled)
                {
                    behaviour.FixedUpdateVehicle();
                }
            }
        }

        protected virtual void Update()
        {
            if (!initialized)
            {
                return;
            }
            foreach (var behaviour in behaviours.ToArray())
            {
                if (behaviour.isActiveAndEnabled)
                {
                    behaviour.UpdateVehicle();
                }
            }
        }

        // Each wheel stands on the first solid collider under it (a ray down from its top), with the ground material of
        // that collider's physic material, or is in the air (no ground) when there is none; found again only once the
        // vehicle has moved, so that what the host sets while it stands stays.
        private void FindGround()
        {
            if (transform.position == groundPosition)
            {
                return;
            }
            groundPosition = transform.position;
            foreach (var state in wheelState)
            {
                var wheel = state.wheelCol != null ? state.wheelCol.transform : transform;
                var radius = state.wheelCol != null ? state.wheelCol.radius : 0.0f;
                RaycastHit hit;
                state.grounded = Physics.Raycast(wheel.position + Vector3.up * radius, Vector3.down, out hit, Mathf.Infinity, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore);
                state.groundMaterial = state.grounded ? new GroundMaterial { physicMaterial = hit.collider.sharedMaterial } : null;
            }
        }

        // Where a vehicle sets up its wheels and blocks, once, when first enabled.
        protected virtual void OnInitialize()
        {
        }

        // The blocks' logic of a step, from the inputs on the data bus.
        protected virtual void DoUpdateBlocks()
        {
        }

        // Writes the step's outputs to the data bus.
        protected virtual void DoUpdateData()
        {
        }

        protected void SetNumberOfWheels(int count)
        {
            wheelState = new WheelState[count];
            wheels = new Wheel[count];
            for (int i = 0; i < count; i++)
            {
                wheelState[i] = new WheelState();
                wheels[i] = new Wheel();
            }
        }

        public virtual int GetWheelIndex(int axle, WheelPos position = WheelPos.Default)
        {
            return -1;
        }

        public virtual int GetAxleCount()
        {
            return 0;
        }

        public virtual int GetWheelsInAxle(int axle)
        {
            return 0;
        }

        // The vehicle's block or settings of that type (null when it has none).
        public virtual object GetInternalObject(Type type)
        {
            return null;
        }

        public Vector3 GetWheelLocalPosition(VPWheelCollider wheelCol)
        {
            return transform.InverseTransformPoint(wheelCol.transform.position);
        }

        public void AddWheelBrakeTorque(int wheelIndex, float torque)
        {
            wheels[wheelIndex].AddBrakeTorque(torque);
        }

        public float GetWheelRadius(int wheelIndex)
        {
            return wheels[wheelIndex].radius;
        }

        public void SetWheelRadius(int wheelIndex, float radius)
        {
            wheels[wheelIndex].radius = radius;
        }

        public TireFriction GetWheelTireFriction(int wheelIndex)
        {
            return wheels[wheelIndex].tireFriction;
        }

        public void SetWheelTireFriction(int wheelIndex, TireFriction tireFriction)
        {
            wheels[wheelIndex].tireFriction = tireFriction;
        }

        // Moves the vehicle to the pose, at rest.
        public void Reposition(Vector3 position, Quaternion rotation)
        {
            transform.SetPositionAndRotation(position, rotation);
            if (cachedRigidbody != null)
            {
                cachedRigidbody.velocity = Vector3.zero;
                cachedRigidbody.angularVelocity = Vector3.zero;
            }
            speed = 0.0f;
        }

        // VPP reads the vehicle's colliders again; the stand-in keeps no list of them, so there is nothing to read.
        public void NotifyCollidersChanged()
        {
        }

        internal void Register(VehicleBehaviour behaviour)
        {
            if (!behaviours.Contains(behaviour))
            {
                behaviours.Add(behaviour);
            }
        }

        internal void Unregister(VehicleBehaviour behaviour)
        {
            behaviours.Remove(behaviour);
        }
    }

    // A component of a vehicle (on it or under it): told when the vehicle is enabled, and each step and frame.
    public class VehicleBehaviour : MonoBehaviour
    {
        public VehicleBase vehicle { get; private set; }

        protected virtual void OnEnable()
        {
            vehicle = GetComponentInParent<VehicleBase>();
            if (vehicle == null)
            {
                return;
            }
            vehicle.Register(this);
            if (vehicle.initialized && vehicle.isActiveAndEnabled)
            {
                OnEnableVehicle();
            }
        }

        protected virtual void OnDisable()
        {
            if (vehicle != null)
            {
                vehicle.Unregister(this);
            }
        }

        public virtual void OnEnableVehicle()
        {
        }

        public virtual void FixedUpdateVehicle()
        {
        }

        public virtual void UpdateVehicle()
        {
        }
    }
}
