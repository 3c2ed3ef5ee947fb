/*
 * Gathers a vehicle's perception sensors behind one controller interface. On injection the
 * component switches itself off when no sensor is enabled. Otherwise it initialises the
 * ConsciousnessController, feeds each enabled sensor the stimuli collections that controller hands
 * out, and lists all sensors for per-frame work. Most properties and events only read sensor
 * fields or forward subscriptions to a sensor, so callers never reach the sensors directly.
 * OnUpdate and Shutdown walk the same list, updating and then finalising each sensor.
 */
using BRIVELORShared.Extensions;
using Perception;
using Perception.Sensor;
using Perception.Stimulus;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Passengers;
using TellaDor.Services.Train;
using System;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.ComponentBasedModel;
using Zenject;

namespace TellaDor.Perception
{
    /// <summary>
    /// RequireComponent ensures the GetComponent call in Inject finds a ConsciousnessController on
    /// the same GameObject.
    /// </summary>
    [RequireComponent(typeof(ConsciousnessController))]
    public class VehiclePerceptionVehicleComponent : BaseVehicleComponent, IVehiclePerceptionController
    {
        ConsciousnessController consciousness;

        public event Action OnConeCollision;
        public event Action<bool> OnCeilingChanged;
        public bool IsRoofed { get; }
        public bool InARailway { get; }

        public bool HasBusStopEntities { get; }

        public TellaDor.Services.Passengers.BusStopPassengersDescriptor GetNextBusStopEntity { get; }

        public event Action<TellaDor.Services.Passengers.BusStopPassengersDescriptor> OnBusStopDetected;
        public event Action<TellaDor.Services.Passengers.BusStopPassengersDescriptor> OnBusStopMissing;
        public event Action<TellaDor.Services.Passengers.BusStopPassengersDescriptor> OnBusStopNearby;
        public event Action<TellaDor.Services.Passengers.BusStopPassengersDescriptor> OnBusStopEnter;

        /// <summary>
        /// Called by Zenject at injection. This is the only place sensors are initialised, so
        /// turning a sensor's enabled flag on later does not run its Init.
        /// </summary>
        [Inject]
        private void Inject(IVehicleService vehicleService, ITrafficService trafficService, IOrchestrator orchestrator)
        {
            consciousness = GetComponent<ConsciousnessController>();
            // When perception is off, the component tears itself down and returns before
            // sensorsList is created and before the controller or any sensor is initialised.
            if (SwitchOffIfNecessary()) return;

            sensorsList = new List<SensorBase>();
            // Runs before InitSensors, which hands each sensor stimuli collections obtained from
            // this controller.
            consciousness.Init();
            InitSensors(vehicleService, trafficService);
            LoadSensorsInList();
        }

        /// <summary>
        /// Adds all eleven serialized sensors whatever their enabled flag, so OnUpdate and Shutdown
        /// reach disabled sensors too.
        /// </summary>
        void LoadSensorsInList()
        {
            sensorsList.Add(blindSpotSensor);
            sensorsList.Add(prioritySensor);
            sensorsList.Add(parkingSensor);
            sensorsList.Add(roadSensor);
            sensorsList.Add(expansionJointSensor);
            sensorsList.Add(proximitySensor);
            sensorsList.Add(powerLineSensor);
            sensorsList.Add(stopTriggerSensor);
            sensorsList.Add(breakAreaSensor);
            sensorsList.Add(coneSensor);
            sensorsList.Add(proximityRadarSensor);


        }
        /// <summary>
        /// Returns false and does nothing while IsPerceptionEnabled is true. Otherwise it disables
        /// this component, destroys every child of the transform, destroys the consciousness
        /// controller immediately and returns true.
        /// </summary>
        bool SwitchOffIfNecessary()
        {

            if (IsPerceptionEnabled)
            {
                return false;
            }

            // Always assigns false, since this line is only reached when IsPerceptionEnabled is
            // false.
            enabled = IsPerceptionEnabled;
            transform.DestroyAllChildrens();
            DestroyImmediate(this.consciousness);

            return true;
        }
        /// <summary>
        /// Only enabled sensors are initialised. Most receive the sight stimuli; the road sensor
        /// gets road stimuli, the priority sensor gets signal, node and vehicle stimuli, and the
        /// radar gets radar stimuli. Parking, road, expansion joint and braking area sensors also
        /// get the vehicle service.
        /// </summary>
        void InitSensors(IVehicleService vehicleService, ITrafficService trafficService)
        {
            if (parkingSensor.enabled)
            {
                parkingSensor.Init(vehicleService);
            }
            if (roadSensor.enabled)
                roadSensor.Init(vehicleService, trafficService, this.consciousness.GetTrafficRoadStimuli());
            if (prioritySensor.enabled)
            {
                prioritySensor.Init(this.consciousness.GetTrafficSignalStimuli(), this.consciousness.GetTrafficNodeStimuli(), this.consciousness.GetTrafficVehicleStimuli());
            }
            if (blindSpotSensor.enabled)
            {
                blindSpotSensor.Init(this.consciousness.GetSightStimuli());
            }
            if (proximitySensor.enabled)
            {
                proximitySensor.Init(this.consciousness.GetSightStimuli());
            }
            if (expansionJointSensor.enabled)
            {
                expansionJointSensor.Init(this.consciousness.GetSightStimuli(), vehicleService);
            }
            if (powerLineSensor.enabled)
            {
                powerLineSensor.Init(this.consciousness.GetSightStimuli());
            }

            if (stopTriggerSensor.enabled)
            {
                stopTriggerSensor.Init(this.consciousness.GetSightStimuli());
            }
            if (breakAreaSensor.enabled)
            {
                breakAreaSensor.Init(this.consciousness.GetSightStimuli(), vehicleService);
            }

            if (coneSensor.enabled)
            {
                coneSensor.Init(this.consciousness.GetSightStimuli());
                // Cone collisions reach OnConeCollision only when the cone sensor was enabled at
                // injection, because only then is this relay attached.
                coneSensor.ConeCollision += ConeCollision;
            }

            if(proximityRadarSensor.enabled)
            {
                proximityRadarSensor.Init(this.consciousness.GetRadarStimuli());
            }

        }

        /// <summary>
        /// Updates sensors in the order LoadSensorsInList added them.
        /// </summary>
        public override void OnUpdate()
        {
            foreach (var sensor in sensorsList)
                sensor.Update();
        }

        [SerializeField] BlindSpotSensor blindSpotSensor;
        [SerializeField] PrioritySensor prioritySensor;
        [SerializeField] ParkingSensor parkingSensor;
        [SerializeField] RoadSensor roadSensor;
        [SerializeField] ProximitySensor proximitySensor;
        [SerializeField] ExpansionJointSensor expansionJointSensor;
        [SerializeField] PowerLineSensor powerLineSensor;
        [SerializeField] StopTriggerSensor stopTriggerSensor;
        [SerializeField] BrakingAreaSensor breakAreaSensor;
        [SerializeField] ConeSensor coneSensor;
        [SerializeField] ProximityRadarSensor proximityRadarSensor;
        List<SensorBase> sensorsList;

        /// <summary>
        /// True if any of ten sensors is enabled. The stop trigger sensor is not part of the check,
        /// so an enabled stop trigger sensor on its own does not stop SwitchOffIfNecessary from
        /// tearing the component down.
        /// </summary>
        public bool IsPerceptionEnabled =>
            IsBlindSpotSensorEnabled
            || IsParkingSensorEnabled
            || IsPrioritySensorEnabled
            || IsRoadSensorEnabled
            || IsProximitySensorEnabled
            || IsExpansionJointSensorEnabled
            || IsPowerLineSensorEnabled
            || IsBreakingAreaSensorEnabled
            || IsConeSensorEnabled
            || IsProximityRadarSensorEnabled;

        /// <summary>
        /// Like the other toggles below, the setter flips the sensor's enabled flag directly and
        /// does not initialise the sensor.
        /// </summary>
        public bool IsExpansionJointSensorEnabled
        {
            get => expansionJointSensor.enabled;
            set => expansionJointSensor.enabled = value;
        }
        public bool IsConeSensorEnabled
        {
            get => coneSensor.enabled;
            set => coneSensor.enabled = value;
        }
        public bool IsPowerLineSensorEnabled
        {
            get => powerLineSensor.enabled;
            set => powerLineSensor.enabled = value;
        }

        public bool IsStopTriggerSensorEnabled
        {
            get => stopTriggerSensor.enabled;
            set => stopTriggerSensor.enabled = value;
        }

        public bool IsProximitySensorEnabled
        {
            get => proximitySensor.enabled;
            set => proximitySensor.enabled = value;
        }

        public bool IsBlindSpotSensorEnabled
        {
            get => blindSpotSensor.enabled;
            set => blindSpotSensor.enabled = value;
        }
        public bool IsBreakingAreaSensorEnabled
        {
            get => breakAreaSensor.enabled;
            set => breakAreaSensor.enabled = value;
        }
        public bool IsProximityRadarSensorEnabled
        {
            get => proximityRadarSensor.enabled;
            set => proximityRadarSensor.enabled = value;
        }


        public bool IsEntityInBlindSpot => blindSpotSensor.detectedEntity;
        public bool IsEntityInBlindSpotOnTheLeft => blindSpotSensor.detectedOnTheLeft;
        public bool IsEntityInBlindSpotOnTheRight => blindSpotSensor.detectedOnTheRight;

        #region Priority sensor

        /// <summary>
        /// Unlike most sensor toggles here, the priority and road flags are read-only through this
        /// component.
        /// </summary>
        public bool IsPrioritySensorEnabled => prioritySensor.enabled;

        public bool HasStop => prioritySensor.detectedStop;

        public PrioritySignalStimulus.IntersectionStatus CurrentStopStatus => prioritySensor.detectedStopStatus;


        public bool HasTrafficLight => prioritySensor.detectedTrafficLight;

        public TSTrafficLight.LightType TrafficLightColor => prioritySensor.detectedTrafficLightColor;

        public PrioritySignalStimulus.IntersectionStatus CurrentTrafficLightStatus => prioritySensor.detectedTrafficLightStatus;

        public bool HasRailway { get; }
        public bool HasSteppedOnReservedNode => prioritySensor.detectedVehicleReservedNode;
        public bool HasSteppedOnPedestrianCrossing => prioritySensor.detectedPedestrianReservedNode;
        public bool HasEmergencyVehicleBehind => prioritySensor.isEmergencyVehicleBehind;
        public float EmergencyVehicleDistance => prioritySensor.emergencyVehicleDistance;
        #endregion

        #region Road sensor

        public bool IsRoadSensorEnabled => roadSensor.enabled;

        public bool IsInCorrectLane => roadSensor.correctLane;

        #endregion


        #region Parking sensor

        public bool IsParkingSensorEnabled { get => parkingSensor.enabled; set => parkingSensor.enabled = value; }

        public bool IsParkingSensorActivated => parkingSensor.isActivated;

        public bool IsEntityInParkingSensor => parkingSensor.isEntity;

        public float LeftDistanceDetectedInParkingSensor => parkingSensor.minDistanceLeft;

        public float RightDistanceDetectedInParkingSensor => parkingSensor.minDistanceRight;

        public float DistanceDetectedInParkingSensor => parkingSensor.minDistance;

        public float RelativeDistanceDetectedInParkingSensor => parkingSensor.relativeDistance;

        public int ParkingSensorDistanceComparer => parkingSensor.leftRightComparer;

        /// <summary>
        /// Handlers are added straight to the parking sensor's onActivation delegate, so the sensor
        /// invokes them itself; removing through this same event detaches them.
        /// </summary>
        public event Action<bool> OnParkingSensorActivated
        {
            add => parkingSensor.onActivation += value;
            remove => parkingSensor.onActivation -= value;
        }

        public bool IsDrivingInOppositeDirection => roadSensor.isDrivingInOppositeDirection;

        public bool changeToLeftLane => roadSensor.changeToLeftLane;

        public bool changeToRightLane => roadSensor.changeToRightLane;

        public bool startCrossing => roadSensor.startCrossing;

        public bool isOnABridge => roadSensor.isBridge;

        #endregion


        #region Proximity sensor
        public bool HasExpansionJointEntities => this.expansionJointSensor.ExpasionJointDetected;
        #endregion

        /// <summary>
        /// Relays the cone sensor's ConeCollision event; the null check skips the call when nobody
        /// has subscribed to OnConeCollision.
        /// </summary>
        void ConeCollision()
        {
            if (ObjectUtil.IsNotNull(OnConeCollision))
                OnConeCollision();
        }

        #region PowerLine Sensor

        public bool HasPowerLineEntities => this.powerLineSensor.PowerLineDetected;

        #endregion

        #region StopTrigger Sensor
        /// <summary>
        /// Forwards subscriptions to the stop trigger sensor's own delegate, the same way as the
        /// parking sensor event above.
        /// </summary>
        public event Action OnStopTriggerEnterFromRightAngle
        {
            add => stopTriggerSensor.onStopTriggerEnterFromRightAngle += value;
            remove => stopTriggerSensor.onStopTriggerEnterFromRightAngle -= value;

        }
        public event Action OnStopTriggerExit
        {
            add => stopTriggerSensor.onStopTriggerExit += value;
            remove => stopTriggerSensor.onStopTriggerExit -= value;

        }
        #endregion

        /// <summary>
        /// Passes every argument to the proximity sensor unchanged, including the default offset of
        /// zero.
        /// </summary>
        public bool HasEntitiesOfTypesAround(List<Tags> entityTag, Vector2 angle, float distanceFromRight, float distanceFromLeft, float offset = 0f)
        {

            return proximitySensor.HasEntitiesOfTypesAround(entityTag, angle, distanceFromRight, distanceFromLeft, offset);
        }

        public bool HasEntitiesOfTypesInLowerDistance(List<Tags> entityTag, float distante, float offset, float entityOffset)

        {
            return false;
        }

        public bool HasEntitiesOfTypesInLowerDistanceInLayer(List<Tags> entityTag, float distance, float offset, float entityOffset, string layer)
        {
            // Adds this component's transform to the arguments the proximity sensor receives.
            return proximitySensor.HasEntitiesOfTypesInLowerDistanceInLayer(entityTag, distance, offset, transform, entityOffset, layer);
        }

        /// <summary>
        /// Exposes the braking area sensor's OnVehicleDecelerating under this name; subscriptions
        /// live on that sensor.
        /// </summary>
        public event Action<bool> OnEmergencyArea
        {
            add => breakAreaSensor.OnVehicleDecelerating += value;
            remove => breakAreaSensor.OnVehicleDecelerating -= value;
        }

        public event Action<bool> OnExpansionJointSensorActivated
        {
            add => expansionJointSensor.OnActivation += value;
            remove => expansionJointSensor.OnActivation -= value;

        }
        public event Action<bool> OnBladeDraggingActivated
        {
            add
            {

            }
            remove
            {

            }

        }

        /// <summary>
        /// Calls FinalizeInScene on every listed sensor, whether it is enabled or not.
        /// </summary>
        public override void Shutdown()
        {
            foreach (var sensor in sensorsList)
            {
                sensor.FinalizeInScene();
            }
        }

        /// <summary>
        /// Passes the distances array straight to the proximity radar sensor and returns its result
        /// unchanged.
        /// </summary>
        public bool[] HasEntitiesInThisDistances(float[] distances)
        {
            return proximityRadarSensor.HasEntitiesInThisDistances(distances);
        }
    }
}
