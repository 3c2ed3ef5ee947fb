/*
 * Turns gear buttons into automatic gearbox modes on the vehicle's IGearboxExtended component and
 * also looks up the ILFSteer component. Init picks the starting mode from whichever direction
 * button is already held, and Update then applies shift steps and direct D, R or N selections on
 * button presses each frame while the module is ready.
 */
using UnityEngine;
using Rewired;
namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class GearComponentInputFL : VehicleComponentInput<IGearboxExtended>
    {
        private ILFSteer steering;

        [ActionIdProperty(typeof(RewiredActions))]
        public int gearShiftUp = 94;

        [ActionIdProperty(typeof(RewiredActions))]
        public int gearShiftDown = 95;

        [ActionIdProperty(typeof(RewiredActions))]
        public int gearAutoF = 440;

        [ActionIdProperty(typeof(RewiredActions))]
        public int gearAutoR = 441;

        [ActionIdProperty(typeof(RewiredActions))]
        public int gearAutoN = 54;

        private int steerZone;

        public override void Init(IVehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            steering = v.GetInteriorComponent<ILFSteer>();
            // Starts in N; when both direction buttons are held the R check runs last and wins.
            var automaticMode = GearboxAutomaticGear.N;
            if (inputService.GetButton(gearAutoF))
            {
                automaticMode = GearboxAutomaticGear.D;
            }
            if (inputService.GetButton(gearAutoR))
            {
                automaticMode = GearboxAutomaticGear.R;
            }
            component.SetAutomaticMode(automaticMode);
        }

        public override void Update()
        {
            if (!IsReady()) return;
            steerZone = getZone(steering.WheelAngle);
            // Checks run as shift up, shift down, D, R, then N, so when several buttons go down in
            // one frame the last matching one decides the mode.
            if (inputService.GetButtonDown(gearShiftUp))
            {
                component.ShiftAutomaticMode(1);
            }
            if (inputService.GetButtonDown(gearShiftDown))
            {
                component.ShiftAutomaticMode(-1);
            }
            if (inputService.GetButtonDown(gearAutoF))
            {
                component.SetAutomaticMode(GearboxAutomaticGear.D);
            }
            if (inputService.GetButtonDown(gearAutoR))
            {
                component.SetAutomaticMode(GearboxAutomaticGear.R);
            }
            if (inputService.GetButtonDown(gearAutoN))
            {
                component.SetAutomaticMode(GearboxAutomaticGear.N);
            }
        }

        /// <summary>
        /// Splits the angle into half turns: a fractional part of angle/360 above 0.5 gives zone 1
        /// for positive angles and zone 0 for negative ones. For example 200 gives 0.556 and zone
        /// 1, 90 gives 0.25 and zone 0, and -90 gives 0.25 and zone 1.
        /// </summary>
        private int getZone(float _angle)
        {
            int zone = 0;
            if (_angle >= 0)
            {
                double angles = _angle / 360;
                if (angles - System.Math.Truncate(angles) > 0.5)
                {
                    zone = 1;
                }
                else
                {
                    zone = 0;
                }
            }
            else
            {
                double angles = _angle / -360;
                if (angles - System.Math.Truncate(angles) > 0.5)
                {
                    zone = 0;
                }
                else
                {
                    zone = 1;
                }
            }
            return zone;
        }
    }
}
