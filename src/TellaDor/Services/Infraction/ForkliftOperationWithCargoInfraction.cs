/*
 * Flags driving while the forklift carries cargo raised above a ground clearance. Update starts a
 * checking coroutine whenever the lift is above the clearance and no cooldown or check is running.
 * The coroutine fires once when the lifter is lifting and the vehicle moves faster than 0.1 m/s,
 * then starts a real-time cooldown that clears the infringing state. Lowering the lift to the
 * clearance or below also clears it.
 */
using System.Collections;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class ForkliftOperationWithCargoInfraction : InfractionMonobehaviour
    {
        /// <summary>
        /// Measured in real time through WaitForSecondsRealtime, so time scaling does not stretch
        /// it.
        /// </summary>
        public float CooldownTimeInSeconds = 5f;
        /// <summary>
        /// Loaded mass must be strictly above this value to count as cargo.
        /// </summary>
        public float MassThreshold = 25f;
        /// <summary>
        /// Lift value must be strictly above this to count as raised.
        /// </summary>
        public float GroundClearance = 0.5f;

        private ILifter _lifter;
        private IVehicleService _vehicleService;
        private bool _isInfringing;
        private WaitForEndOfFrame _waitEndOfFrame;
        private IVehicleRigidbody _vehicleRigidbody;
        private bool _isCoolingDown;
        /// <summary>
        /// True while CheckInfraction runs, so Update never starts a second copy.
        /// </summary>
        private bool _isChecking;

        [Inject]
        private void Construct(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            // Update stays off until Init has fetched the lifter, which Update reads.
            enabled = false;
        }

        public override void Init()
        {
            IVehicle vehicle = _vehicleService.MainVehicle.Dynamics;
            _lifter = vehicle.GetInteriorComponent<ILifter>();
            _vehicleRigidbody = vehicle.GetInteriorComponent<IVehicleRigidbody>();
            _waitEndOfFrame = new WaitForEndOfFrame();

            enabled = true;
            _initialized = true;
        }

        private IEnumerator CheckInfraction()
        {
            _isChecking = true;

            // If the mass is at or below the threshold, the loop never runs and the method returns
            // without yielding, so Update starts it again on the next frame. Example: lift 0.6 and
            // mass 30 against the defaults of 0.5 and 25 enter the loop.
            while (!_isInfringing && _lifter.LiftValue > GroundClearance && _lifter.MassLoaded > MassThreshold)
            {
                // Waiting first means the lifting and speed test sees end-of-frame state, one
                // frame after the loop conditions were read.
                yield return _waitEndOfFrame;

                if (_lifter.IsLifting && _vehicleRigidbody.SpeedInMeterPerSecond() > 0.1)
                {
                    // Setting this also ends the loop, so each check fires at most once.
                    _isInfringing = true;
                    FireInfractionEvent();
                    StartCoroutine(StartCoolingDown());
                }
            }

            _isChecking = false;
        }

        private IEnumerator StartCoolingDown()
        {
            _isCoolingDown = true;
            yield return new WaitForSecondsRealtime(CooldownTimeInSeconds);
            _isCoolingDown = false;
            _isInfringing = false;
        }

        private void Update()
        {
            if (_isChecking) return;

            if (_lifter.LiftValue > GroundClearance)
            {
                // While the cooldown runs, a raised lift starts no new check, so the infraction
                // cannot fire again until the cooldown ends.
                if (_isCoolingDown) return;
                StartCoroutine(CheckInfraction());
            }
            else
            {
                // Lowering the lift clears both flags immediately. A cooldown coroutine that is
                // still running clears them again when it finishes.
                _isCoolingDown = false;
                _isInfringing = false;
            }
        }

        public override bool IsInfringing()
        {
            return _isInfringing;
        }
    }
}
