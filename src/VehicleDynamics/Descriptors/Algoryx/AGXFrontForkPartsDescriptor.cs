using System.Collections.Generic;
using UnityEngine;

namespace VehicleDynamics.Descriptors.Algoryx
{
    /// <summary>
    /// The graphic parts of an AGX front forklift that follow its physics parts: chassis, back, the columns of the
    /// mast, the fork nails and the wheels.
    /// </summary>
    [DisallowMultipleComponent]
    public class AGXFrontForkPartsDescriptor : BaseVehicleDescriptor
    {
        public GameObject Chasis;
        public GameObject Back;
        public GameObject ExtColumn;
        public GameObject MidColumn;
        public GameObject IntColumn;
        public GameObject LeftForkNail;
        public GameObject RightForkNail;
        public List<Transform> Wheels = new List<Transform>();
    }
}
