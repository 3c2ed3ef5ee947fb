/*
 * Drives tyre-skid and rolling sounds for the main vehicle from wheel slip, the surface under the
 * first wheel and the active environment modifiers. Each frame UpdateManager sends the speed,
 * smooths a summed per-wheel slip value into totalSkidIntensity and checks the ground material. It
 * then fires Skid_On or Skid_Off when the threshold is crossed and moves a child emitter from the
 * lateral acceleration. Surface switches come from two sources that write the same switch groups:
 * physic-material changes seen in CalculateFloor, and environment modifiers mapped through three
 * dictionaries at start and on each OnModifierEnabled event, so whichever wrote last holds.
 */
using System.Collections.Generic;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class VehicleSkidAudioManager : BaseAudioManager
    {
        /// <summary>
        /// Lower and upper ends of the InverseLerp range applied to each grounded wheel's slip
        /// times normalized load, so each wheel adds 0 to 1: a product of 3.6 gives (3.6 - 0.2) /
        /// (7 - 0.2) = 0.5.
        /// </summary>
        public float skidMinSlip = 0.2f;
        public float skidMaxSlip = 7f;
        /// <summary>
        /// Scales the summed wheel value before smoothing; four wheels at 0.5 give 2.0 * 0.6 = 1.2,
        /// above SkidThreshold, while one wheel at 0.5 gives only 0.3.
        /// </summary>
        public float skidIntensity = 0.6f;
        /// <summary>
        /// Smoothing rate per second used as the Lerp factor; at 60 fps the factor is about 0.67
        /// per frame, and Mathf.Lerp clamps it to 1, so at frame times of 0.025 s or more the value
        /// jumps straight to the target.
        /// </summary>
        public float skidRatioChangeRate = 40f;

        /// <summary>
        /// Compared by reference with the first wheel's ground material to choose the surface
        /// switches; sand and gravel share one branch.
        /// </summary>
        public PhysicMaterial _asphaltMaterial;
        public PhysicMaterial _grassMaterial;
        public PhysicMaterial _sandMaterial;
        public PhysicMaterial _gravelMaterial;

        /// <summary>
        /// Material last handled by CalculateFloor; switches and the rolling event are reset only
        /// when this changes.
        /// </summary>
        private PhysicMaterial _lastMaterial;

        /// <summary>
        /// Compared with the smoothed totalSkidIntensity, not with the raw per-frame sum.
        /// </summary>
        private const float SkidThreshold = 0.55f;
        /// <summary>
        /// Minimum absolute local x acceleration before the skid direction and emitter position are
        /// updated.
        /// </summary>
        private const float deadZone = 0.15f;

        [Inject] private VehicleDynamics.IVehicleService vehicleService;
        [Inject] private IEnvironmentService environmentService;
        private VehicleDynamics.IWheels vehicleWheels;
        private VehicleDynamics.Sensor.ISensorController sensorController;
        private VehicleDynamics.IVehicle vehicle;

        /// <summary>
        /// Skid state from the previous frame, used to fire Skid_On and Skid_Off only on crossings.
        /// </summary>
        private bool wasSkidding;
        private float totalSkidIntensity;
        /// <summary>
        /// Child of the vehicle model that carries the skid events and switches so their position
        /// can follow the lateral acceleration.
        /// </summary>
        private GameObject skidSoundPosition;
        /// <summary>
        /// Handle of the current Rolling_On event, stopped and replaced on each material change.
        /// </summary>
        private PlayingAudioId roadEvent;

        #region EnvironmentSwitchs
        /// <summary>
        /// Maps each environment modifier to a switch; None_ entries leave the switch as it is.
        /// </summary>
        private Dictionary<EnvironmentParams.TModifiers, AudioGroupID> skidSwitchs;
        private Dictionary<EnvironmentParams.TModifiers, AudioGroupID> skidOffSwitchs;
        private Dictionary<EnvironmentParams.TModifiers, AudioGroupID> rollingSwitchs;
        #endregion

        protected override void InitManager()
        {
            // The dictionaries must exist before SetInitialSwitch runs, because SetSwitchs looks
            // up every modifier in them.
            InitEnvironmentSwitchs();

            vehicleWheels = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IWheels>();
            sensorController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.Sensor.ISensorController>();
            totalSkidIntensity = 0;
            vehicle = vehicleService.MainVehicle.Dynamics;

            // Created before SetInitialSwitch, which sets the skid switches on this object.
            skidSoundPosition = new GameObject("Skid Sound Position");
            skidSoundPosition.transform.parent = vehicleService.MainVehicle.Model3D.transform;
            SetInitialSwitch();
            // Later modifier changes are applied through the same SetSwitchs path as the initial
            // ones.
            environmentService.OnModifierEnabled += OnEnvironmentChange;
        }
        private void SetInitialSwitch()
        {
            // Applied in list order, so where two active modifiers map to the same switch group
            // the later one wins.
            foreach (var activeModifier in environmentService.EnvironmentConfig.ModifiersApplied)
            {
                SetSwitchs(activeModifier);
            }
        }

        protected override void FinalizeManager()
        {
            // Unsubscribed before the dictionaries are set to null, since a handler call
            // afterwards would reach ContainsKey on a null dictionary.
            environmentService.OnModifierEnabled -= OnEnvironmentChange;
            skidSwitchs?.Clear();
            skidOffSwitchs?.Clear();
            rollingSwitchs?.Clear();
            skidSwitchs = null;
            skidOffSwitchs = null;
            rollingSwitchs = null;
        }

        protected override void UpdateManager()
        {
            // Absolute value, so reversing gives the same speed parameter as driving forward.
            SetValue(AudioConstants.Parameters.Velocidad, Mathf.Abs(vehicle.VehicleRigidbody.SpeedInKilometersPerHour()));
            // Intensity and floor are updated first so the crossing checks below see this frame's
            // values.
            CalculateSkidIntensity();
            CalculateFloor();

            // At most one of the two crossing checks fires per frame, because wasSkidding is
            // updated inside the first before the second reads it.
            if (StartedToSkid())
            {
                wasSkidding = true;
                PlayEvent(AudioConstants.Event.Skid_On, skidSoundPosition);
            }

            if (FinishedSkidding())
            {
                wasSkidding = false;
                PlayEvent(AudioConstants.Event.Skid_Off, skidSoundPosition);
            }

            // Direction and emitter position are held at their last values while not skidding or
            // below the dead zone.
            if (IsSkidding() && HasLateralVelocity())
            {
                SetValue(AudioConstants.Parameters.Skid_Direction, LateralVelocity(), skidSoundPosition);
                SetPosition();
            }
        }

        private void SetPosition()
        {
            // Places the emitter opposite the local acceleration, in the vehicle model's local
            // space.
            skidSoundPosition.transform.localPosition = -sensorController.LocalAccelerationForPlatform;
        }

        private void OnEnvironmentChange(IModifierEnvironment environmentModifier)
        {
            SetSwitchs(environmentModifier);
        }

        private bool StartedToSkid()
        {
            return !wasSkidding && IsSkidding();
        }

        private bool FinishedSkidding()
        {
            return wasSkidding && !IsSkidding();
        }

        private bool IsSkidding()
        {
            return totalSkidIntensity >= SkidThreshold;
        }

        private bool HasLateralVelocity()
        {
            return LateralVelocity() > deadZone;
        }

        private float LateralVelocity()
        {
            return Mathf.Abs(sensorController.LocalAccelerationForPlatform.x);
        }

        private void CalculateSkidIntensity()
        {
            float currentSkidIntensity = 0f;
            foreach (var wheelState in vehicleWheels.WheelStates())
            {
                // Airborne wheels add nothing, so the target intensity falls as wheels leave the
                // ground.
                if (!wheelState.grounded)
                    continue;

                currentSkidIntensity += Mathf.InverseLerp(skidMinSlip, skidMaxSlip, (wheelState.combinedTireSlip * wheelState.normalizedload));
            }
            // Eases toward the new target rather than jumping, so one noisy frame cannot toggle
            // the skid events.
            totalSkidIntensity = Mathf.Lerp(totalSkidIntensity, currentSkidIntensity * skidIntensity, skidRatioChangeRate * Time.deltaTime);
        }

        private void CalculateFloor()
        {
            // Only the first wheel's state decides the surface.
            if (ObjectUtil.IsNull(vehicleWheels) || ObjectUtil.IsNull(vehicleWheels.WheelStates()) || vehicleWheels.WheelStates().Length == 0)
                return;

            VehicleDynamics.Components.IWheelState wheelState = vehicleWheels.WheelStates()[0];
            // Keeps the previous surface while the first wheel is airborne and skips work when the
            // material is unchanged.
            if (!wheelState.grounded || _lastMaterial == wheelState.groundMaterial.physicMaterial)
                return;

            // A material matching none of the four leaves the switches as they were but still
            // restarts the rolling event and is stored as last.
            if (wheelState.groundMaterial.physicMaterial == _asphaltMaterial)
            {
                SetSwitch(AudioConstants.Switch.Skid_Off_Skid_Off_Dry, skidSoundPosition);
                SetSwitch(AudioConstants.Switch.Skid_Surface_Skid_Dry, skidSoundPosition);
                SetSwitch(AudioConstants.Switch.Rolling_Asphalt, vehicleService.MainVehicle.Model3D);
                    
            }
            else if (wheelState.groundMaterial.physicMaterial == _grassMaterial)
            {
                // Grass uses the earth skid-off switch but its own surface and rolling switches.
                SetSwitch(AudioConstants.Switch.Skid_Off_Skid_Off_Earth, skidSoundPosition);
                SetSwitch(AudioConstants.Switch.Skid_Surface_Skid_Grass, skidSoundPosition);
                SetSwitch(AudioConstants.Switch.Rolling_Grass, vehicleService.MainVehicle.Model3D);
            }
            else if (wheelState.groundMaterial.physicMaterial == _sandMaterial || wheelState.groundMaterial.physicMaterial == _gravelMaterial)
            {
                SetSwitch(AudioConstants.Switch.Skid_Off_Skid_Off_Earth, skidSoundPosition);
                SetSwitch(AudioConstants.Switch.Skid_Surface_Skid_Earth, skidSoundPosition);
                SetSwitch(AudioConstants.Switch.Rolling_Earth, vehicleService.MainVehicle.Model3D);
            }

            // The old rolling event is stopped before a new one is started, so only one rolling
            // event plays.
            if (ObjectUtil.IsNotNull(roadEvent))
            {
                StopEvent(roadEvent, true);
                roadEvent = null;
            }
            roadEvent = PlayEvent(AudioConstants.Event.Rolling_On, vehicleService.MainVehicle.Model3D);

            _lastMaterial = wheelState.groundMaterial.physicMaterial;
        }

        /// <summary>
        /// Sets the skid, skid-off and rolling switches for one modifier; each is skipped when the
        /// modifier has no entry or maps to None_.
        /// </summary>
        private void SetSwitchs(IModifierEnvironment modifier)
        {
            SetSkidSwitch(modifier);
            SetSkidOffSwitch(modifier);
            SetRollingSwitch(modifier);
        }

        private void SetSkidSwitch(IModifierEnvironment environment)
        {
            if (skidSwitchs.ContainsKey(environment.ModifierType) == false)
                return;
            SetSwitchIfNotNone(skidSwitchs[environment.ModifierType], skidSoundPosition);
        }

        private void SetSkidOffSwitch(IModifierEnvironment environment)
        {
            if (skidOffSwitchs.ContainsKey(environment.ModifierType) == false)
                return;
            SetSwitchIfNotNone(skidOffSwitchs[environment.ModifierType], skidSoundPosition);
        }

        private void SetRollingSwitch(IModifierEnvironment environment)
        {
            if (rollingSwitchs.ContainsKey(environment.ModifierType) == false)
                return;
            SetSwitchIfNotNone(rollingSwitchs[environment.ModifierType], vehicleService.MainVehicle.Model3D);
        }

        /// <summary>
        /// None_ marks modifiers such as FOG and WIND that must not override the current surface
        /// switch.
        /// </summary>
        private void SetSwitchIfNotNone(AudioGroupID switchId, GameObject go)
        {
            if (switchId == AudioConstants.Switch.None_)
                return;

            SetSwitch(switchId, go);
        }

        #region Initialize Context Switchs
        /// <summary>
        /// All three maps hold the same twelve modifiers; FOG and WIND map to None_ in each.
        /// </summary>
        private void InitEnvironmentSwitchs()
        {
            skidSwitchs = new Dictionary<EnvironmentParams.TModifiers, AudioGroupID>();
            skidSwitchs.Add(EnvironmentParams.TModifiers.SUNNY, AudioConstants.Switch.Skid_Surface_Skid_Dry);
            skidSwitchs.Add(EnvironmentParams.TModifiers.CLOUDY, AudioConstants.Switch.Skid_Surface_Skid_Dry);
            skidSwitchs.Add(EnvironmentParams.TModifiers.RAINY, AudioConstants.Switch.Skid_Surface_Skid_Wet);
            skidSwitchs.Add(EnvironmentParams.TModifiers.ICY, AudioConstants.Switch.Skid_Surface_Skid_Frozen);
            skidSwitchs.Add(EnvironmentParams.TModifiers.HAIL, AudioConstants.Switch.Skid_Surface_Skid_Wet);
            skidSwitchs.Add(EnvironmentParams.TModifiers.FOG, AudioConstants.Switch.None_);
            skidSwitchs.Add(EnvironmentParams.TModifiers.WIND, AudioConstants.Switch.None_);
            skidSwitchs.Add(EnvironmentParams.TModifiers.AQUAPLANING, AudioConstants.Switch.Skid_Surface_Skid_Wet);
            skidSwitchs.Add(EnvironmentParams.TModifiers.OIL, AudioConstants.Switch.Skid_Surface_Skid_Oil);
            skidSwitchs.Add(EnvironmentParams.TModifiers.DEGRADED_ASPHALT, AudioConstants.Switch.Skid_Surface_Skid_Bad_Asphalt);
            skidSwitchs.Add(EnvironmentParams.TModifiers.ICY_ADHERENCE, AudioConstants.Switch.Skid_Surface_Skid_Frozen);
            skidSwitchs.Add(EnvironmentParams.TModifiers.SNOW, AudioConstants.Switch.Skid_Surface_Skid_Wet);

            skidOffSwitchs = new Dictionary<EnvironmentParams.TModifiers, AudioGroupID>();
            skidOffSwitchs.Add(EnvironmentParams.TModifiers.SUNNY, AudioConstants.Switch.Skid_Off_Skid_Off_Dry);
            skidOffSwitchs.Add(EnvironmentParams.TModifiers.CLOUDY, AudioConstants.Switch.Skid_Off_Skid_Off_Dry);
            skidOffSwitchs.Add(EnvironmentParams.TModifiers.RAINY, AudioConstants.Switch.Skid_Off_Skid_Off_Wet);
            skidOffSwitchs.Add(EnvironmentParams.TModifiers.ICY, AudioConstants.Switch.Skid_Off_Skid_Off_Wet);
            skidOffSwitchs.Add(EnvironmentParams.TModifiers.HAIL, AudioConstants.Switch.Skid_Off_Skid_Off_Wet);
            skidOffSwitchs.Add(EnvironmentParams.TModifiers.FOG, AudioConstants.Switch.None_);
            skidOffSwitchs.Add(EnvironmentParams.TModifiers.WIND, AudioConstants.Switch.None_);
            skidOffSwitchs.Add(EnvironmentParams.TModifiers.AQUAPLANING, AudioConstants.Switch.Skid_Off_Skid_Off_Wet);
            skidOffSwitchs.Add(EnvironmentParams.TModifiers.OIL, AudioConstants.Switch.Skid_Off_Skid_Off_Wet);
            skidOffSwitchs.Add(EnvironmentParams.TModifiers.DEGRADED_ASPHALT, AudioConstants.Switch.Skid_Off_Skid_Off_Dry);
            skidOffSwitchs.Add(EnvironmentParams.TModifiers.ICY_ADHERENCE, AudioConstants.Switch.Skid_Off_Skid_Off_Wet);
            skidOffSwitchs.Add(EnvironmentParams.TModifiers.SNOW, AudioConstants.Switch.Skid_Off_Skid_Off_Wet);

            rollingSwitchs = new Dictionary<EnvironmentParams.TModifiers, AudioGroupID>();
            rollingSwitchs.Add(EnvironmentParams.TModifiers.SUNNY, AudioConstants.Switch.Rolling_Asphalt);
            rollingSwitchs.Add(EnvironmentParams.TModifiers.CLOUDY, AudioConstants.Switch.Rolling_Asphalt);
            rollingSwitchs.Add(EnvironmentParams.TModifiers.RAINY, AudioConstants.Switch.Rolling_Water);
            rollingSwitchs.Add(EnvironmentParams.TModifiers.ICY, AudioConstants.Switch.Rolling_Frozen);
            rollingSwitchs.Add(EnvironmentParams.TModifiers.HAIL, AudioConstants.Switch.Rolling_Water);
            rollingSwitchs.Add(EnvironmentParams.TModifiers.FOG, AudioConstants.Switch.None_);
            rollingSwitchs.Add(EnvironmentParams.TModifiers.WIND, AudioConstants.Switch.None_);
            rollingSwitchs.Add(EnvironmentParams.TModifiers.AQUAPLANING, AudioConstants.Switch.Rolling_Water);
            rollingSwitchs.Add(EnvironmentParams.TModifiers.OIL, AudioConstants.Switch.Rolling_Oil);
            rollingSwitchs.Add(EnvironmentParams.TModifiers.DEGRADED_ASPHALT, AudioConstants.Switch.Rolling_Bad_Asphalt);
            rollingSwitchs.Add(EnvironmentParams.TModifiers.ICY_ADHERENCE, AudioConstants.Switch.Rolling_Frozen);
            rollingSwitchs.Add(EnvironmentParams.TModifiers.SNOW, AudioConstants.Switch.Rolling_Water);
        }
        #endregion
    }
}
