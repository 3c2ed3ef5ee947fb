// Stand-in for Vehicle Physics Pro's specialized vehicles (VehiclePhysics.Specialized): the tracked vehicle and
// bulldozer controllers, the machinery components WheelLoaderControl, ExcavatorControl, DumperControl and
// StabilizersControl, and VehiclePhysics.WheelLoader. Holders of the inputs the code sets (-1..1) and of the joints'
// transforms; without a solver nothing moves, and the positions (0..1 of the travel) are set by the host.
using System;
using UnityEngine;

namespace VehiclePhysics.Specialized
{
    public class VPTrackedVehicleController : VehicleBase
    {
        [Range(-1.0f, 1.0f)]
        public float leftTrackInput;
        [Range(-1.0f, 1.0f)]
        public float rightTrackInput;
    }

    public class VPBulldozerController : VPTrackedVehicleController
    {
    }

    public class WheelLoaderControl : VehicleBehaviour
    {
        public Transform boomJoint;
        public Transform bucketJoint;
        public Transform steeringJoint;

        public float boomInput;
        public float bucketInput;

        public float boomPosition;
        public float bucketPosition;
        public float steeringPosition;
    }

    public class ExcavatorControl : VehicleBehaviour
    {
        public Transform swingJoint;
        public Transform boomJoint;
        public Transform stickJoint;
        public Transform bucketJoint;
        public Transform sideshiftJoint;

        public float boomRate = 1.0f;
        public float stickRate = 1.0f;
        public float bucketRate = 1.0f;
        public float swingRate = 1.0f;

        public float swingInput;
        public float boomInput;
        public float stickInput;
        public float bucketInput;
        public float sideshiftInput;

        public float swingPosition;
        public float boomPosition;
        public float stickPosition;
        public float bucketPosition;
        public float sideshiftPosition;
    }

    public class DumperControl : VehicleBehaviour
    {
        public Transform dumpBodyJoint;
        public float input;
        public float position;
    }

    public class StabilizersControl : VehicleBehaviour
    {
        [Serializable]
        public class Stabilizer
        {
            public Transform joint;
        }

        public Stabilizer leftStabilizer = new Stabilizer();
        public Stabilizer rightStabilizer = new Stabilizer();

        public float leftInput;
        public float rightInput;

        public float leftPosition;
        public float rightPosition;
    }
}

namespace VehiclePhysics
{
    // Only named by the code (an alias); it uses nothing of it.
    public class WheelLoader : VehicleBehaviour
    {
    }
}

namespace VehiclePhysics.QuestionModule
{
    // A namespace exists in an assembly only through a type.
    internal static class NamespaceMarker
    {
    }
}
