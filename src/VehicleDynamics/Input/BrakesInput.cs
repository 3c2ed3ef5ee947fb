using System;
using Rewired;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The brake pedal and the handbrake of a VPP vehicle: their axes to the Brake and Handbrake inputs of the bus; the
    /// retarder lever: its position (0 to 5) is the retarder level of the vehicle's brakes.
    /// </summary>
    [Serializable]
    public class BrakesInput : VehicleDynamicsProBasicInputModule
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int brakeAxis = RewiredActions.Vehicle_Brake;

        [ActionIdProperty(typeof(RewiredActions))]
        public int handbrakeAxis = RewiredActions.Vehicle_Handbrake;

        public int[] retarderLever =
        {
            RewiredActions.Vehicle_Retarder0, RewiredActions.Vehicle_Retarder1, RewiredActions.Vehicle_Retarder2,
            RewiredActions.Vehicle_Retarder3, RewiredActions.Vehicle_Retarder4, RewiredActions.Vehicle_Retarder5
        };

        public override void FixedUpdate()
        {
            SetBrake();
        }

        public override void Update()
        {
            SetHandbrake();
            SetRetarderLevel();
        }

        protected virtual void SetBrake()
        {
            SetAxisValue(brakeAxis, InputData.Brake);
        }

        protected virtual void SetHandbrake()
        {
            SetAxisValue(handbrakeAxis, InputData.Handbrake);
        }

        private void SetRetarderLevel()
        {
            for (int level = 0; level < retarderLever.Length; level++)
            {
                if (IsButton(retarderLever[level]))
                {
                    vehicle.GetInteriorComponent<IVehicleBrakes>().SetRetarderLevel(level);
                    return;
                }
            }
        }
    }
}
