/*
 * Drives a wheel loader's boom and bucket from axes. When forward or reverse is held while the
 * automatic gearbox is in N at low speed, it also forces N, then writes brake values into the
 * VehiclePhysics input channel each frame until the requested gear is reported.
 * isChangingAutomaticMode carries that state between frames.
 */
using UnityEngine;
using TellaDor.Services;
using Rewired;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class WheelLoaderInput : VehicleComponentInput<IWheelLoader>
    {
        private const int BRAKE = 2;
        private const float ThresholdSpeedInMetersPerSecond = 4.16f;

        [ActionIdProperty(typeof(RewiredActions))]
        public int boomId = 252;

        [ActionIdProperty(typeof(RewiredActions))]
        public int bucketId = 253;

        [ActionIdProperty(typeof(RewiredActions))]
        public int ReverseId = 56;

        [ActionIdProperty(typeof(RewiredActions))]
        public int NeutralId = 57;

        [ActionIdProperty(typeof(RewiredActions))]
        public int ForwardId = 62;

        [ActionIdProperty(typeof(RewiredActions))]
        public int BlockingBucketId = 279;

        [ActionIdProperty(typeof(RewiredActions))]
        public int brakeId = 0;

        private IGearbox _gearbox;
        private bool isChangingAutomaticMode;
        private VehiclePhysics.VehicleBase vehicleBase;

        public void SetBrakeToMaximun()
        {
            // Gives the same value BrakeValueWithAdditionalTorque produces for any brake axis of 0
            // or more.
            SetValue(BRAKE, Utils.Float2ODBII(1.0f, 10000.0f));
        }

        public override void Init(IVehicle v, IInputService inputService)
        {
            // The gearbox and vehicle base are fetched before base.Init looks up the IWheelLoader
            // component; the cast needs the concrete Vehicle type.
            _gearbox = v.GetInteriorComponent<IGearbox>();
            vehicleBase = ((VehicleDynamics.Vehicle)v).VehicleBase;
            base.Init(v, inputService);
        }

        private void SetBrakeOnAutomaticGearMode()
        {
            bool reverse = IsButton(ReverseId);
            bool neutral = IsButton(NeutralId);
            bool forward = IsButton(ForwardId);
            GearboxAutomaticGear currentGear = _gearbox.GetAutomaticMode();
            // Precedence reads this as ((reverse or forward) and gear N) or
            // isChangingAutomaticMode, so a change that has started goes on after the buttons are
            // released.
            if ((reverse || forward) && currentGear == GearboxAutomaticGear.N || isChangingAutomaticMode)
            {
                // Speed is taken as a magnitude, so reversing counts the same; above 4.16 m/s
                // nothing happens this frame and the change waits.
                if (Mathf.Abs(vehicle.VehicleRigidbody.SpeedInMeterPerSecond()) <= ThresholdSpeedInMetersPerSecond)
                {
                    if (!isChangingAutomaticMode)
                    {
                        // First frame: force N with the gearbox left blocked, then mark the change
                        // as in progress.
                        SetAutomaticMode((int)GearboxAutomaticGear.N);
                        isChangingAutomaticMode = true;
                    }
                    else
                    {
                        _gearbox.SetBlocked(false);
                        SetValue(BRAKE, BrakeValueWithAdditionalTorque());
                        // The change ends when the held direction matches the reported gear
                        // (forward with D, reverse with R) or neutral is pressed; until then the
                        // brake is written every frame.
                        if ((forward && currentGear == GearboxAutomaticGear.D || reverse && currentGear == GearboxAutomaticGear.R) || neutral)
                        {
                            isChangingAutomaticMode = false;
                        }
                    }
                }
            }
        }

        protected override void SetValue(int idValue, int value)
        {
            vehicleBase.data.Set(VehiclePhysics.Channel.Input, idValue, value);
        }

        /// <summary>
        /// Unblocks before setting the mode and blocks again afterwards, so the gearbox is always
        /// left blocked.
        /// </summary>
        private void SetAutomaticMode(int mode)
        {
            _gearbox.SetBlocked(false);
            _gearbox.SetAutomaticMode(mode);
            _gearbox.SetBlocked(true);
        }

        private int BrakeValueWithAdditionalTorque()
        {
            const float brakeBase = 1.0f;
            // Adding 1 then clamping means any axis of 0 or more gives 1 and only negative values
            // lower it: -0.3 gives 0.7, passed as 7000 to Float2ODBII.
            float brakeValue = Mathf.Clamp(inputService.GetAxis(brakeId) + brakeBase, 0, 1);
            return Utils.Float2ODBII(brakeBase, brakeValue * 10000.0f);
        }

        public override void Update()
        {        
            var boomValue = inputService.GetAxis(boomId);
            var bucketValue = inputService.GetAxis(bucketId);

            // Bucket input is accepted unless the blocking button is held.
            component.BucketEnabled = !inputService.GetButton(BlockingBucketId);
            component.SetBoomInput(boomValue);
            component.SetBucketInput(bucketValue);
            // The gear and brake logic runs after the boom and bucket inputs are set, on every
            // frame.
            SetBrakeOnAutomaticGearMode();
        }

    }
}
