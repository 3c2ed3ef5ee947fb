/*
 * A vehicle component that holds the current normalized clutch value.
 */
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    public class Clutch : BaseVehicleComponent, IClutch
    {
        public float NormalizedClutch { get; set; }
    }
}
