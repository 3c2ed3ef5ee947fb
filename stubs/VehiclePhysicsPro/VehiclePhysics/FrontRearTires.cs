// Stand-in for VehiclePhysics.FrontRearTires (Vehicle Physics Pro): a component holding the tire friction of the
// front axle, as the vehicle's inspector sets them.
using UnityEngine;

namespace VehiclePhysics
{
    public class FrontRearTires : MonoBehaviour
    {
        public TireFriction frontTires = new TireFriction();
    }
}
