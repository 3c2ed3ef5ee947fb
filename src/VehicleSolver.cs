using UnityEngine;
using VehiclePhysics;
using VehicleDynamics;

    //Clase qua acomuna el wrapper del vehiculo -> VehicleDyanmics con el VP de VehiclePhysics
    [RequireComponent(typeof(VehicleBase))]
    public class VehicleSolver : VehicleBehaviour
    {
        public Vehicle vehicleWrapper;

        /// <summary>
        /// Hands the VehiclePhysics vehicle to the wrapper each time it is enabled, so
        /// vehicleWrapper must be set.
        /// </summary>
        public override void OnEnableVehicle()
        {
            base.OnEnableVehicle();
            vehicleWrapper.SetVehiclePhysics(vehicle);
        }

        /// <summary>
        /// Runs when the component is added or reset, and searches this object and its parents for
        /// a Vehicle.
        /// </summary>
        void Reset()
        {
            vehicleWrapper = GetComponentInParent<Vehicle>();
        }
    }
