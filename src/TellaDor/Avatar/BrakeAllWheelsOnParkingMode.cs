/*
 * Holds an automatic vehicle in park by applying brakeTorque to every wheel on each fixed update
 * while the automatic mode is P. The constructor takes the gearbox from the motor vehicle's
 * dynamics when one is given and otherwise from the vehicle. If none is found, it searches the
 * IVehicle components under the motor vehicle's parent.
 */
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;

namespace TellaDor.Avatar
{
    public class BrakeAllWheelsOnParkingMode : IUserVehicleBehaviourDeprecated
    {
        public float brakeTorque = 5000;

        private IGearbox gearbox;
        private IWheels wheels;

        public BrakeAllWheelsOnParkingMode(IVehicle vehicle, BaseUserVehicle motorVehicle = null)
        {
            if (ObjectUtil.IsNull(motorVehicle))
            {
                gearbox = vehicle.GetInteriorComponent<IGearbox>();
            }
            else
            {
                gearbox = motorVehicle.Dynamics.GetInteriorComponent<IGearbox>();
            }

            if (ObjectUtil.IsNull(gearbox))
            {
                // Includes inactive children and keeps the first IVehicle that has a gearbox.
                foreach (var controller in motorVehicle.transform.parent.gameObject.GetComponentsInChildren<IVehicle>(true))
                {
                    gearbox = controller.GetInteriorComponent<IGearbox>();
                    
                    if (ObjectUtil.IsNotNull(gearbox))
                    {
                        break;
                    }
                }
            }
            
            // Wheels always come from the vehicle argument, even when the gearbox came from
            // elsewhere.
            wheels = vehicle.GetInteriorComponent<IWheels>();
        }

        public void OnFixedUpdate()
        {
            // Both the type and the mode are converted to VehiclePhysics enums before comparing,
            // so a manual gearbox never brakes here.
            var isAutomaticMachine = GearboxEnumUtils.ToVPGearboxType(gearbox.Type()) == Gearbox.Type.Automatic;

            if (isAutomaticMachine && GearboxEnumUtils.ToVPAutomaticGear(gearbox.GetAutomaticMode()) == Gearbox.AutomaticGear.P)
            {
                wheels.ApplyBrakeTorqueToAllWheels(brakeTorque);
            }
        }

        public void OnUpdate()
        {
        }
    }
}
