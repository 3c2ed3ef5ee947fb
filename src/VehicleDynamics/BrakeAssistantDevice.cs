/*
 * Acts as a forward-collision assistant: each frame it reads a toggle button, derives three
 * stopping distances from speed, asks the perception controller which distance bands hold
 * entities, and reports a colour mode. When the nearest band is occupied, it blocks the brakes and
 * throttle for a set time. Inject supplies the services, SetVehicle the engine, brakes and
 * throttle, and Init subscribes to vehicle-ready; OnVehicleReady then stores the rigidbody and
 * front offset and lets Update run. State assignments raise OnBrakeAssitantStatus and mode
 * assignments raise OnBrakeAssitantMode.
 */
using System;
using System.Collections.Generic;
using Perception;
using Rewired;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace VehicleDynamics {
    public class BrakeAssistantDevice : MonoBehaviour, IBrakeAssistantDevice, IVehicleReliant {
        
        [ActionIdProperty(typeof(RewiredActions))]
        public int brakeAssistantInput = 469;
        
        bool _initialized;
        IInputService _inputService;
        IVehicleService _vehicleService;
        ICoroutineService _coroutineService;
        IVehiclePerceptionController _vehiclePerception;
        /// <summary>
        /// Every assignment, even of the same value, calls ChangeVehicleDynamics(false) and raises
        /// the event; because Init assigns it, SetVehicle must have supplied the brakes and
        /// throttle first.
        /// </summary>
        public Status CurrentState {
            get => _currentState;
            private set{
                _currentState = value;
                ChangeVehicleDynamics(false);
                OnBrakeAssitantStatus?.Invoke(CurrentState);
            }
        }

        Status _currentState;

        public Mode CurrentMode {
            get => _currentMode;
            private set {
                _currentMode = value;
                OnBrakeAssitantMode?.Invoke(CurrentMode);
            }
        }

        Mode _currentMode;
        
        public bool IsBrakeAssistantDeviceEnabled { get; private set; }

        IVehicleRigidbody _vehicleRigidbody;
        IEngine _engine;
        IVehicleBrakes _brakes;
        IVehicleThrotle _vehicleThrotle;
        
        /// <summary>
        /// Fixed distances between a vehicle to brake with kilometers per hour as a reference.
        /// From reference is calculated the vector DistanceToBrake
        /// </summary>
        public float DFrenado { get; private set; }
        public float SpeedInKilometersPerHour { get; private set; }
        public float BrakeInput => _vehicleService.MainVehicle.Dynamics.VehicleBase.data.Get(VehiclePhysics.Channel.Input, Busid.BrakeInput);
        public float ThrottleInput => _vehicleService.MainVehicle.Dynamics.VehicleBase.data.Get(VehiclePhysics.Channel.Input, Busid.ThrottleInput);
        public float OffsetVehicleToFront { get; private set; }
        
        /// <summary>
        /// Band limits from the front of the vehicle: index 0 is the nearest (red), 1 is orange and
        /// 2 is the farthest (yellow).
        /// </summary>
        public float[] DistanceToBrake { get; } = new float[3];

        public event Action<Status> OnBrakeAssitantStatus;
        public event Action<Mode> OnBrakeAssitantMode;
        
        /// <summary>
        /// True while a block is in force; Update stops after reading input, so perception is
        /// skipped until BlockDynamics clears it.
        /// </summary>
        bool _dynamicsBlockedEnabled;

        /// <summary>
        /// Seconds a block lasts before BlockDynamics clears the flag.
        /// </summary>
        float TimeDynamicsBlocked = 1f;
        /// <summary>
        /// DFrenado at or above this value splits the bands as thirds of DFrenado; below it, the
        /// bands are widened beyond DFrenado.
        /// </summary>
        float LimitDistance = 27;

        [Inject]
        void Inject(IInputService inputService, IVehicleService vehicleService, ICoroutineService coroutineService) {
            _inputService = inputService;
             _vehicleService = vehicleService;
            _coroutineService = coroutineService;
        }
        
        public void Init(bool parsedSettingsBrakeAssistant) {
            IsBrakeAssistantDeviceEnabled = parsedSettingsBrakeAssistant;
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
            CurrentState = Status.DISABLED;
            CurrentMode = Mode.DEFAULT;
        }

        void OnVehicleReady() {
            _vehicleRigidbody = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
			// The front's local z is added to every band so that distances are measured from the
			// vehicle's front.
			OffsetVehicleToFront = _vehicleService.MainVehicle.Dynamics.VehicleSizeQuery.LocalFrontPosition.z;
            enabled = true;
            _initialized = true;
        }

        public void SetVehicle(Vehicle vehicle) {
            _engine = vehicle.GetInteriorComponent<IEngine>();
            _brakes = vehicle.GetInteriorComponent<IVehicleBrakes>();
            _vehicleThrotle = vehicle.GetInteriorComponent<IVehicleThrotle>();
        }
        
        void Update() {
            if (!_initialized)
                return;
            
            CheckInput();

            // During a block, the toggle button still works, but state, mode and perception are
            // frozen.
            if (_dynamicsBlockedEnabled)
                return;

            // With the device off or the engine stopped, ResetSystem moves to DISABLED and
            // DEFAULT, and only once, because it returns early when already disabled.
            if (!IsBrakeAssistantDeviceEnabled || !_engine.IsWorking()) {
                ResetSystem();
                return;
            }
            UpdateState();

            if (CurrentState == Status.DISABLED)
                return;

            // Speed squared over 180; for example, 90 km/h gives 8100 / 180 = 45.
            DFrenado = Mathf.Pow(SpeedInKilometersPerHour, 2) / 180f;
            // For example, 45 is at least 27, so the bands are 15, 30 and 45 plus the offset; 60
            // km/h gives 20, below the limit, so the bands are 20, 33.3 and 80 plus the offset.
            if (DFrenado >= LimitDistance) {
                DistanceToBrake[2] = DFrenado + OffsetVehicleToFront;
                DistanceToBrake[1] = DFrenado * 2f / 3f + OffsetVehicleToFront;
                DistanceToBrake[0] = DFrenado / 3f + OffsetVehicleToFront;
            } else {
                DistanceToBrake[2] = DFrenado + DFrenado * 3f + OffsetVehicleToFront;
                DistanceToBrake[1] = DFrenado + DFrenado * 2f / 3f + OffsetVehicleToFront;
                DistanceToBrake[0] = DFrenado + OffsetVehicleToFront;
            }

            // Flags are read by the same index as DistanceToBrake.
            bool[] obstacles = _vehiclePerception.HasEntitiesInThisDistances(DistanceToBrake);
                
            // The nearest band takes priority and is the only one that blocks the brakes and
            // throttle.
            if (obstacles[0]) {
                ChangeVehicleDynamics(true);
                UpdateMode(Mode.RED);
            } else {
                // Every frame without a red result releases this device's block, even when none
                // was held.
                ChangeVehicleDynamics(false);
                if (obstacles[1]) {
                    UpdateMode(Mode.ORANGE);
                } else if (obstacles[2]) {
                    UpdateMode(Mode.YELLOW);
                } else {
                    UpdateMode(Mode.GREEN);
                }
            }
        }

        void ResetSystem() {
            // Guard so the status and mode events fire only on a real change to DISABLED.
            if (CurrentState == Status.DISABLED)
                return;
            CurrentState = Status.DISABLED;
            CurrentMode = Mode.DEFAULT;
        }

        void CheckInput() {
            if (_inputService.GetButtonDown(brakeAssistantInput)) {
                // Either toggle direction resets to DISABLED; when switched on, UpdateState
                // re-enables the device once speed reaches 5 km/h.
                IsBrakeAssistantDeviceEnabled = !IsBrakeAssistantDeviceEnabled;
                ResetSystem();
            }
        }
        
        void UpdateState() {
            SpeedInKilometersPerHour = _vehicleRigidbody.SpeedInKilometersPerHour();
            // Speed of 5 km/h or more enables the device and starts in GREEN; below that it
            // returns to DISABLED and DEFAULT, with no hysteresis between the two.
            if (SpeedInKilometersPerHour >= 5) {
                if (CurrentState == Status.DISABLED) {
                    CurrentState = Status.ENABLED;
                    CurrentMode = Mode.GREEN;
                }
            } else if (CurrentState != Status.DISABLED) {
                CurrentState = Status.DISABLED;
                CurrentMode = Mode.DEFAULT;
            }
        }

        void UpdateMode(Mode mode) {
            if (CurrentMode == mode)
                return;
            CurrentMode = mode;
        }

        void ChangeVehicleDynamics(bool blocked) {
            if (!blocked) {
                _brakes.Unblock(this);
                _vehicleThrotle.Unblock(this);
                _dynamicsBlockedEnabled = false;
            } else if (!_dynamicsBlockedEnabled & blocked) {
                _brakes.Block(this);
                _vehicleThrotle.Block(this);
                _dynamicsBlockedEnabled = true;
                _coroutineService.StartCoroutine(this, BlockDynamics(TimeDynamicsBlocked));
            }
        }

        /// <summary>
        /// Waits once and clears the flag, ending the loop; the brakes stay blocked until the next
        /// Update either releases them or, still seeing red, starts a new block.
        /// </summary>
        IEnumerator<float> BlockDynamics(float seconds) {
            while (_dynamicsBlockedEnabled) {
                yield return CoroutineUtils.WaitForSeconds(seconds);
                _dynamicsBlockedEnabled = false;
            }
        }

        /// <summary>
        /// 0 DEFAULT -> True when the device is ON but the vehicle has KM/H < 5.
        /// 1 GREEN -> All the distances to previous vehicles are acceptable.
        /// 2 YELLOW -> please pay attention to the distance to the vehicle ahead.
        /// 3 ORANGE -> the vehicle ahead is close, very close.
        /// 4 RED -> you should start braking inmediatly.
        /// </summary>
        public enum Mode {
            DEFAULT,
            GREEN,
            YELLOW,
            ORANGE,
            RED
        }

        /// <summary>
        /// 0 -> The device in ON.
        /// 1 -> The device is OFF.
        /// </summary>
        public enum Status {
            ENABLED,
            DISABLED
        }
    }
}
