/*
 * Drives AGX traction constraints from a power train model and exposes it through the vehicle's
 * engine, throttle, speed-mode and static-info interfaces. InjectDependencies fetches the gearbox,
 * ignition controller and clutch, and subscribes to ignition changes, which switch the power
 * train's ignition flags. Each OnUpdate pushes clutch, throttle and gear into the power train and
 * steps it. It then turns the output torque into a target wheel speed and force range on every
 * traction constraint, and feeds the averaged wheel speed back as output rpm. Most other members
 * forward to the power train or to serialized settings.
 */
namespace VehicleDynamics.Input
{
    using System;
    using System.Collections.Generic;
    using AGXUnity;
    using UnityEngine;
    using UnityEngine.Serialization;
    using VehicleDynamics;
    using VehicleDynamics.ComponentBasedModel;

    [Serializable]
    public class PowerTrainAGX : AlgoryxBaseVehicleComponent, IAGXSimplePowrTrainManager, IEngineExtended, IThrotle, IRabbitTurtleControlPrioritized, IStaticInfo
    {
        [SerializeField]
        private PowerTrain powerTrain;

        ///<summary>Max vehicle speed in km/h</summary>
        [Header("Configuration")]
        [FormerlySerializedAs("maxVehicleSpeed")]
        [SerializeField]
        [Tooltip("Max vehicle speed in km/h")]
        private float maxVehicleSpeed = 19;

        [Tooltip("Turtle speed in km/h")]
        public float maxVehicleTurtleSpeed = 6;

        [Tooltip("Driving wheels radius in m.")]
        public float wheelRadius = 0.35f;

        public float MaxFuelConsumption = 5;

        [Tooltip("Throttle applied when not pushing the throttle pedal")]
        public float IdleThrottle = 0.2f;

        private agx.RangeReal torqueRange = new agx.RangeReal(0.0);
        private agx.RangeReal torqueInternalLoss = new agx.RangeReal(0.0);
        /// <summary>
        /// Target wheel angular speed in rad/s for the current rabbit/turtle mode, recomputed each
        /// OnUpdate.
        /// </summary>
        private float maxWheelRotationRads = 0;

        //Inputs
        [Header("Inputs")]
        [Range(0, 1)]
        public float Throttle;
        [Range(0, 1)]
        public float ClutchEngaged;

        private IGearbox _gearBox;
        private RabbitTurtleControl.Mode mode;
        /// <summary>
        /// Constraints whose TargetSpeedController is driven; Initialize and OnUpdate expect each
        /// one to have that controller.
        /// </summary>
        public List<Constraint> TractionAxis;

        public int isEngaged
        {
            get
            {
                return powerTrain.isEngaged;
            }
        }

        private RangeReal TorqueRange;
        private IIgnitionController _ignitionController;

        [SerializeField]
        private float _selfAlignmentFactor = 1;

        [SerializeField]
        private float _accelerationMSFactor = 1f;
        private IFuelTank _fuelTank;

        public float outputRpm
        {
            get
            {
                return powerTrain.OutputRpm;
            }
        }

        private IgnitionState _lastIgnitionState;
        private IClutch _clutchSystem;

        [SerializeField]
        [Header("Static Info")]
        private int _infractionSpeedLimit;
        [SerializeField]
        private Vector3 _AccThresholdLimit;
        private bool _automaticRTMode;
        public Vector3 MaxAccelerationInfractionThreshold { get { return this._AccThresholdLimit; } }
        public int MaxSpeedInfractionLimit { get { return this._infractionSpeedLimit; } }

        /// <summary>
        /// Must run before OnUpdate: the clutch is read there without a null check, while a missing
        /// gearbox is tolerated.
        /// </summary>
        public override void InjectDependencies(IContainer container)
        {
            _gearBox = container.GetVehicleComponent<IGearbox>();
            _ignitionController = container.GetVehicleComponent<IIgnitionController>();
            _ignitionController.OnStatusChanged += OnIgnitionKeyStatusChange;
            _clutchSystem = container.GetVehicleComponent<IClutch>();
        }

        /// <summary>
        /// While running, any state other than Ignite drops the ignition command, and Off also
        /// disables ignition. While stopped, Off or On enable ignition and Ignite or On raise the
        /// command, so On sets both flags.
        /// </summary>
        private void OnIgnitionKeyStatusChange(IgnitionState newState)
        {
            if (powerTrain.IsRunning)
            {
                if (newState != IgnitionState.Ignite)
                {
                    powerTrain.IgnitionCmd = false;
                }
                if (newState == IgnitionState.Off)
                {
                    powerTrain.IgnitionEnabled = false;
                }
            }
            else
            {
                if (newState == IgnitionState.Off || newState == IgnitionState.On)
                {
                    powerTrain.IgnitionEnabled = true;
                }
                if (newState == IgnitionState.Ignite || newState == IgnitionState.On)
                {
                    powerTrain.IgnitionCmd = true;
                }
            }
        }

        public override void OnUpdate()
        {
            powerTrain.ClutchEngaged = _clutchSystem.NormalizedClutch;
            // Maps pedal 0..1 onto IdleThrottle..1, so the power train always gets some throttle.
            // For example, IdleThrottle 0.2 with pedal 0.5 gives 0.6, and pedal 0 gives 0.2.
            var thr = Mathf.Lerp(IdleThrottle, 1, Throttle);
            powerTrain.Throttle = thr;

            // Offsets the gear by the reverse gear count; e.g. Gear() of -1 with one reverse gear
            // gives index 0, and Gear() of 0 gives 1.
            if (_gearBox != null)
                powerTrain.gear = _gearBox.Gear() + _gearBox.ReverseGearCount;
            powerTrain.OnUpdate();

            // Converts the mode's km/h limit to m/s, then divides by wheelRadius to get rad/s.
            // With a factor of 3.6, 19 km/h is about 5.28 m/s, which over 0.35 m gives about 15.1
            // rad/s.
            switch (mode)
            {
                case RabbitTurtleControl.Mode.Rabbit:
                    maxWheelRotationRads = (maxVehicleSpeed / Utils.MeterPerSecond2KilometerPerHour) / wheelRadius;//compute max wheel rotation
                    break;
                case RabbitTurtleControl.Mode.Turtle:
                    maxWheelRotationRads = (maxVehicleTurtleSpeed / Utils.MeterPerSecond2KilometerPerHour) / wheelRadius;//compute max wheel rotation
                    break;
            }

            // The force range allows torque only in the direction of the output torque, reduced by
            // the internal loss. For example, output 500 with loss 50 gives [0, 450], and output
            // -500 gives [-450, 0].
            if (powerTrain.OutputTorque < 0)
            {
                torqueRange.setLower(powerTrain.OutputTorque + powerTrain.internalLossTorque);
                torqueRange.setUpper(0);
            }
            else
            {
                torqueRange.setLower(0);
                torqueRange.setUpper(powerTrain.OutputTorque - powerTrain.internalLossTorque);
            }
            torqueInternalLoss.setLower(-powerTrain.internalLossTorque);
            torqueInternalLoss.setUpper(powerTrain.internalLossTorque);
            // Torque larger than the loss drives the wheels: the target speed takes the torque's
            // sign and scales with the lerped throttle. Otherwise the target is zero and the
            // controller may apply up to the loss torque either way, so it acts as drag holding
            // the wheels.
            if (Mathf.Abs(powerTrain.OutputTorque) > powerTrain.internalLossTorque)
            {
                for (int i = 0; i < TractionAxis.Count; i++)
                {
                    TractionAxis[i].GetController<TargetSpeedController>().Speed = Mathf.Sign(this.powerTrain.OutputTorque) * maxWheelRotationRads * thr;
                }

                for (int i = 0; i < TractionAxis.Count; i++)
                {
                    TractionAxis[i].GetController<TargetSpeedController>().Native.setForceRange(torqueRange);
                }
            }
            else
            {
                for (int i = 0; i < TractionAxis.Count; i++)
                {
                    TractionAxis[i].GetController<TargetSpeedController>().Speed = 0;
                    TractionAxis[i].GetController<TargetSpeedController>().Native.setForceRange(torqueInternalLoss);
                }
            }
            //Get average angular velocity of the axis controller
            float averageWheelAngularVelocity = 0f;
            for (int i = 0; i < TractionAxis.Count; i++)
            {
                averageWheelAngularVelocity += TractionAxis[i].GetCurrentSpeed();
            }
            // Averages the constraints' current speeds and rounds to four decimals before
            // converting to rpm.
            averageWheelAngularVelocity = (float)System.Math.Round((double)(averageWheelAngularVelocity / TractionAxis.Count), 4);


            // Converts rad/s to rpm and floors it: 15.08 rad/s times 60 over 2π is about 144.0, so
            // OutputRpm becomes 144.
            powerTrain.OutputRpm = Mathf.Floor(averageWheelAngularVelocity * 60 / (2 * Mathf.PI));
        }

        protected override bool Initialize()
        {
            // All constraints are initialized first so their controllers exist before the next
            // loop configures them.
            for (int i = 0; i < TractionAxis.Count; i++)
            {
                TractionAxis[i].GetInitialized<Constraint>();
            }

            for (int i = 0; i < TractionAxis.Count; i++)
            {
                // Not locking at zero speed keeps the wheels under the speed and force-range
                // control set in OnUpdate.
                TractionAxis[i].GetController<TargetSpeedController>().LockAtZeroSpeed = false;
                TractionAxis[i].GetController<TargetSpeedController>().Enable = true;
            }
            // Fuel flow starts unblocked.
            BlockFuelFlow(false);
            return base.Initialize();
        }

        public float NormalizedThrotle
        {
            get
            {
                return Throttle;
            }

            set
            {
                Throttle = value;
            }
        }

        /// <summary>
        /// Index 0 holds the automatic turtle request and index 1 the manual one.
        /// </summary>
        private bool[] _rabbitTurtleStates = new bool[2];

        public RabbitTurtleControl.Mode CurrentMode
        {
            get
            {
                return mode;
            }
        }

        /// <summary>
        /// The automatic request wins: if it asks for turtle the mode is Turtle, otherwise the
        /// manual request decides. For example, automatic Rabbit with manual Turtle gives Turtle.
        /// </summary>
        public void SetMode(RabbitTurtleControl.Mode newMode, bool automatic)
        {
            if (automatic)
            {
                _rabbitTurtleStates[0] = newMode == RabbitTurtleControl.Mode.Turtle;
            }
            else
            {
                _rabbitTurtleStates[1] = newMode == RabbitTurtleControl.Mode.Turtle;
            }

            if (_rabbitTurtleStates[0])
            {
                mode = RabbitTurtleControl.Mode.Turtle;
            }
            else
            {
                mode = _rabbitTurtleStates[1] ? RabbitTurtleControl.Mode.Turtle : RabbitTurtleControl.Mode.Rabbit;
            }
        }

        /// <summary>
        /// Sets the mode directly without touching the two request flags, so the next two-argument
        /// call recomputes the mode from the flags.
        /// </summary>
        public void SetMode(RabbitTurtleControl.Mode newMode)
        {
            mode = newMode;
        }
        /// <summary>
        /// Scales the power train's fuel rate by its fuel ratio.
        /// </summary>
        public float GetEngineFuelRate()
        {
            return this.powerTrain.getFuelRate() * this.powerTrain.FuelRatio;
        }
        public void BlockFuelFlow(bool isBlocked)
        {
            this.powerTrain.BlockFuelFlow(isBlocked);
        }

        public void SetFuelRatio(float ratio)
        {
            this.powerTrain.SetFuelRatio(ratio);
        }

        public float Rpm()
        {
            return this.powerTrain.EngineRpm;
        }

        public float NormalizedEngineVibration
        {
            get
            {
                return this.powerTrain.normalizedVibration;
            }
        }

        public float engineTemperature
        {
            get
            {
                return this.powerTrain.engineTemperature;
            }
        }

        public float refrigerantTemperature
        {
            get
            {
                return this.powerTrain.refrigerantTemperature;
            }
        }

        public bool PowerTrainEnabled
        {
            get
            {
                return this.powerTrain.PowerTrainEnabled;
            }
            set
            {
                this.powerTrain.PowerTrainEnabled = value;
            }
        }

        public float IdleRpm { get { return powerTrain.IdleRPM; } }
        public float MinRpm { get { return powerTrain.IdleRPM; } }

        public float MaxRpm { get { return powerTrain.MaxRPM; } }

        public float Torque()
        {
            return powerTrain.EngineTorque;
        }

        public float Power()
        {
            return 0;
        }

        public bool IsStalled()
        {
            return false;
        }

        public bool IsWorking()
        {
            return powerTrain.IsRunning;
        }

        public bool CanStall { get; set; }

        public float MaxSpeed
        {
            get
            {
                return maxVehicleSpeed;
            }

            set
            {
                maxVehicleSpeed = value;
            }
        }

        public float SelfAlignmentTorqueFactor
        {
            get => _selfAlignmentFactor;
            set => _selfAlignmentFactor = value;
        }

        public float AccelerationMSFactor
        {
            get
            {
                return _accelerationMSFactor;
            }

            set
            {
                _accelerationMSFactor = value;
            }
        }
    }
}
