/*
 * Gathers the vehicle's serialized sensors behind one facade. It hands each sensor the stimulus
 * collections of the ConsciousnessController on the same object, ticks the sensors every frame and
 * forwards their readings and events. Zenject calls Inject, which first checks whether any sensor
 * is enabled; if none is, the component disables itself, destroys every child object and the
 * consciousness component, and stops. Otherwise it initialises consciousness, then the sensors,
 * fills sensorsList and registers with the orchestrator. Properties and events read or subscribe
 * straight on sensor fields, so the values are whatever the sensors last computed.
 */
using System;
using UnityEngine;

using TellaDor.Services.Vehicle.ContextV2;
using TellaDor.Services.Passengers;
using TellaDor.Services;
using Zenject;
using Perception.Sensor;
using System.Collections.Generic;

using TellaDor.Services.GameMode;

using Perception.Stimulus;

using TellaDor.Services.Waypoints;

using VehicleDynamics;

using Perception.Awareness;



namespace Perception
{
    public class VehiclePerceptionController : MonoBehaviour, IVehiclePerceptionController, IFinalizeInScene
    {

        [SerializeField]
        private BlindSpotSensor blindSpotSensor;

        [SerializeField]
        private PrioritySensor prioritySensor;

        [SerializeField]
        private ParkingSensor parkingSensor;

        [SerializeField]
        private RoadSensor roadSensor;

        [SerializeField]
        private ProximitySensor proximitySensor;

        [SerializeField]
        private ExpansionJointSensor expansionJointSensor;

        [SerializeField]
        private PowerLineSensor powerLineSensor;

        [SerializeField]
        private StopTriggerSensor stopTriggerSensor;

        [SerializeField]
        private BrakingAreaSensor breakAreaSensor;

        [SerializeField]
        private ConeSensor coneSensor;

        [SerializeField]
        private BusStopSensor busStopSensor;

        [SerializeField]
        private CeilingSensor ceilingSensor;

        [SerializeField]
        private RailwaySensor railwaySensor;
        
        [SerializeField]
        private ProximityRadarSensor proximityRadarSensor;


        /// <summary>
        /// Looked up on this GameObject in Inject; its stimulus collections are shared by the
        /// sensors that receive them in InitSensors.
        /// </summary>
        private ConsciousnessController consciousness;
        
        /// <summary>
        /// Stays null when perception is switched off. In that case the component is disabled, so
        /// Unity skips Update, and no orchestrator subscription is made.
        /// </summary>
        private List<SensorBase> sensorsList;


        /// <summary>
        /// Re-raises the cone sensor's ConeCollision event through the private ConeCollision
        /// method.
        /// </summary>
        public event System.Action OnConeCollision;

        /// <summary>
        /// Runs once on injection. The component lookup must come before SwitchOffIfNecessary,
        /// which destroys that component. consciousness.Init runs before InitSensors, which passes
        /// the results of its getters into the sensors. The list is filled only after that, and the
        /// orchestrator subscription comes last.
        /// </summary>
        [Inject]
		void Inject(IVehicleService vehicleService, ITrafficService trafficService, IOrchestrator orchestrator)
        {         
            consciousness = GetComponent<ConsciousnessController>();
            
            if (SwitchOffIfNecessary())
            {
                return;
            }
			sensorsList = new List<SensorBase>(); 

         

			consciousness.Init();
			InitSensors(vehicleService,trafficService);
            LoadSensorsInList(); 
            SubscribeToFlow(orchestrator); 
        }
		/// <summary>
		/// This order is the order in which Update ticks the sensors and FinalizeInScene reaches
		/// them; a sensor left out of this list is neither ticked nor finalized here.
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
			sensorsList.Add(busStopSensor);
			sensorsList.Add(ceilingSensor);
			sensorsList.Add(railwaySensor); 
            sensorsList.Add(proximityRadarSensor);
		}
        /// <summary>
        /// Registers this controller with the orchestrator for its finalize-in-scene call.
        /// </summary>
        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeFinalizeInScene(this);
        }

		/// <summary>
		/// Returns true and tears perception down only when none of the sensors counted by
		/// IsPerceptionEnabled is enabled; the stop-trigger sensor is not counted, so on its own it
		/// does not keep perception on.
		/// </summary>
		bool SwitchOffIfNecessary()
		{
			if (IsPerceptionEnabled)
			{
				return false;
			}
			// Reached only when IsPerceptionEnabled is false, so this always disables the
			// component.
			enabled = IsPerceptionEnabled;
			TransformUtils.DestroyAllChildrens(transform);
			// DestroyImmediate removes consciousness at once rather than at the end of the frame.
			DestroyImmediate(consciousness);
			return true;
		}


        /// <summary>
        /// Several sensors receive the same sight stimuli result. The ceiling sensor instead gets
        /// this GameObject and a fixed offset vector. The bus-stop, parking, road, expansion-joint
        /// and braking-area sensors also get the vehicle service.
        /// </summary>
        void InitSensors(IVehicleService vehicleService, ITrafficService trafficService)
        {
            parkingSensor.Init(vehicleService);
            roadSensor.Init(vehicleService,  trafficService, consciousness.GetTrafficRoadStimuli());
            prioritySensor.Init(consciousness.GetTrafficSignalStimuli(), 
                consciousness.GetTrafficNodeStimuli(), consciousness.GetTrafficVehicleStimuli());
            blindSpotSensor.Init(consciousness.GetSightStimuli());
            proximitySensor.Init(consciousness.GetSightStimuli());
            expansionJointSensor.Init(consciousness.GetSightStimuli(), vehicleService);
            powerLineSensor.Init(consciousness.GetSightStimuli());
            stopTriggerSensor.Init(consciousness.GetSightStimuli());
            breakAreaSensor.Init(consciousness.GetSightStimuli(), vehicleService);
            coneSensor.Init(consciousness.GetSightStimuli());
            busStopSensor.Init(consciousness.GetBusStopStimuli(), vehicleService);
            ceilingSensor.Init(gameObject, new Vector3(0,3,0));
            railwaySensor.Init(consciousness.GetSightStimuli());
            proximityRadarSensor.Init(consciousness.GetRadarStimuli());
            // Cone collisions are re-raised to this controller's OnConeCollision subscribers.
            coneSensor.ConeCollision += ConeCollision;
        }

        /// <summary>
        /// Calls Update on each listed sensor directly every frame, in list order; the sensor
        /// components' own enabled flags are not checked here.
        /// </summary>
        public void Update()
        {
            foreach (var sensor in sensorsList)
            {
                sensor.Update();
            }
        }

        /// <summary>
        /// True when any of thirteen sensor components is enabled, checked in order with
        /// short-circuiting. Its value at injection decides whether the whole perception stack is
        /// kept.
        /// </summary>
        public bool IsPerceptionEnabled
        {
            get
            {
                return IsBlindSpotSensorEnabled ||
                        IsParkingSensorEnabled ||
                        IsPrioritySensorEnabled ||
                        IsRoadSensorEnabled ||
                        IsProximitySensorEnabled ||
                        IsExpansionJointSensorEnabled ||
                        IsPowerLineSensorEnabled ||
                        IsBreakingAreaSensorEnabled ||
                        IsConeSensorEnabled ||
                        IsBusStopSensorEnabled ||
                        IsCeilingSensorEnabled ||
                        IsRailwaySensorEnabled || 
                        IsProximityRadarSensorEnabled; 
            }
        }

        /// <summary>
        /// Setters toggle the sensor component's enabled flag. Switching every sensor off after
        /// Inject does not re-run the teardown in SwitchOffIfNecessary.
        /// </summary>
        public bool IsBusStopSensorEnabled
        {
            get
            {
                return busStopSensor.enabled;
            }
            set
            {
                busStopSensor.enabled = value;
            }
        }

        public bool IsExpansionJointSensorEnabled
        {
            get
            {
                return expansionJointSensor.enabled;
            }
            set
            {
                expansionJointSensor.enabled = value;
            }
        }

        public bool IsConeSensorEnabled
        {
            get
            {
                return coneSensor.enabled;
            }
            set
            {
                coneSensor.enabled = value;
            }
        }

        public bool IsPowerLineSensorEnabled
        {
            get
            {
                return powerLineSensor.enabled;
            }
            set
            {
                powerLineSensor.enabled = value;
            }
        }

        /// <summary>
        /// Not part of IsPerceptionEnabled, unlike the other sensor flags.
        /// </summary>
        public bool IsStopTriggerSensorEnabled
        {
            get
            {
                return stopTriggerSensor.enabled;
            }
            set
            {
                stopTriggerSensor.enabled = value;
            }
        }

        public bool IsProximitySensorEnabled
        {
            get
            {
                return proximitySensor.enabled;
            }
            set
            {
                proximitySensor.enabled = value;
            }
        }

        public bool IsBlindSpotSensorEnabled
        {
            get
            {
                return blindSpotSensor.enabled;
            }
            set
            {
                blindSpotSensor.enabled = value;
            }
        }

        public bool IsBreakingAreaSensorEnabled
        {
            get
            {
                return breakAreaSensor.enabled;
            }

            set
            {
                breakAreaSensor.enabled = value;
            }
        }

        public bool IsCeilingSensorEnabled
        {
            get
            {
                return ceilingSensor.enabled;
            }
            set
            {
                ceilingSensor.enabled = value;
            }
        }

        public bool IsRailwaySensorEnabled
        {
            get
            {
                return railwaySensor.enabled;
            }
            set
            {
                railwaySensor.enabled = value;
            }
        }
        
        public bool IsProximityRadarSensorEnabled
        {
            get
            {
                return proximityRadarSensor.enabled; 
            }

            set
            {
                proximityRadarSensor.enabled = value; 
            }
        }

        /// <summary>
        /// Read from the blind-spot sensor's fields, so the values reflect its last update.
        /// </summary>
        public bool IsEntityInBlindSpot
        {
            get
            {
                return blindSpotSensor.detectedEntity;
            }
        }

        public bool IsEntityInBlindSpotOnTheLeft
        {
            get
            {
                return blindSpotSensor.detectedOnTheLeft;
            }
        }

        public bool IsEntityInBlindSpotOnTheRight
        {
            get
            {
                return blindSpotSensor.detectedOnTheRight;
            }
        }

        /// <summary>
        /// Read-only here, unlike most of the sensor flags above.
        /// </summary>
        public bool IsPrioritySensorEnabled
        {
            get
            {
                return prioritySensor.enabled;
            }
            
        }

        public bool HasStop
        {
            get
            {
                return prioritySensor.detectedStop;
            }
        }

        /// <summary>
        /// Status values are those of PrioritySignalStimulus, such as Seen, Doing or Finished, as
        /// held by the priority sensor.
        /// </summary>
        public PrioritySignalStimulus.IntersectionStatus CurrentStopStatus
        {
            get
            {
                return prioritySensor.detectedStopStatus;
            }
        }



        public bool HasTrafficLight
        {
            get
            {
                return prioritySensor.detectedTrafficLight;
            }
        }

        /// <summary>
        /// The colour the priority sensor last detected, as a TSTrafficLight.LightType.
        /// </summary>
        public TSTrafficLight.LightType TrafficLightColor
        {
            get
            {
                return prioritySensor.detectedTrafficLightColor;
            }
        }

        public PrioritySignalStimulus.IntersectionStatus CurrentTrafficLightStatus
        {
            get
            {
                return prioritySensor.detectedTrafficLightStatus;
            }
        }

        /// <summary>
        /// The railway, reserved-node, pedestrian-crossing and emergency-vehicle values all come
        /// from the priority sensor, not from the railway sensor.
        /// </summary>
        public bool HasRailway
        {
            get
            {
                return prioritySensor.detectedRailwayStop;
            }
        }

        public bool HasSteppedOnReservedNode
        {
            get
            {
                return prioritySensor.detectedVehicleReservedNode;
            }
        }

        public bool HasSteppedOnPedestrianCrossing
        {
            get
            {
                return prioritySensor.detectedPedestrianReservedNode;
            }
        }

        public bool HasEmergencyVehicleBehind
        {
            get
            {
                return prioritySensor.isEmergencyVehicleBehind;
            }
        }
        public float EmergencyVehicleDistance
        {
            get
            {
                return prioritySensor.emergencyVehicleDistance;
            }
        }

        public bool IsRoadSensorEnabled
        {
            get
            {
                return roadSensor.enabled;
            }   
        }

        public bool IsInCorrectLane
        {
            get
            {
                return roadSensor.correctLane;
            }
        }

        public bool IsParkingSensorEnabled
        {
            get { return parkingSensor.enabled; }

            set { parkingSensor.enabled = value; }
        }

        /// <summary>
        /// Subscriptions go straight onto the parking sensor's onActivation delegate, so that
        /// sensor decides when they are raised and with which value.
        /// </summary>
        public event Action<bool> OnParkingSensorActivated
        {
            add
            {
                parkingSensor.onActivation += value;
            }

            remove
            {
                parkingSensor.onActivation -= value;
            }
        }

        public bool IsParkingSensorActivated
        {
            get
            {
                return parkingSensor.isActivated;
            }
        }

        public bool IsEntityInParkingSensor
        {
            get
            {
                return parkingSensor.isEntity;
            }
        }

        /// <summary>
        /// Left, right and overall minimum distances and the relative distance are read unchanged
        /// from the parking sensor.
        /// </summary>
        public float LeftDistanceDetectedInParkingSensor
        {
            get
            {
                return parkingSensor.minDistanceLeft;
            }
        }

        public float RightDistanceDetectedInParkingSensor
        {
            get
            {
                return parkingSensor.minDistanceRight;
            }
        }

        public float DistanceDetectedInParkingSensor
        {
            get
            {
                return parkingSensor.minDistance;
            }
        }

        public float RelativeDistanceDetectedInParkingSensor
        {
            get
            {
                return parkingSensor.relativeDistance;
            }
        }

        public int ParkingSensorDistanceComparer
        {
            get
            {
                return parkingSensor.leftRightComparer;
            }
        }

        /// <summary>
        /// Lane direction, lane changes, crossing and bridge values come from the road sensor's
        /// fields.
        /// </summary>
        public bool IsDrivingInOppositeDirection
        {
            get
            {
                return roadSensor.isDrivingInOppositeDirection;
            }
        }

        public bool changeToLeftLane
        {
            get
            {
                return roadSensor.changeToLeftLane;
            }
        }

        public bool changeToRightLane
        {
            get
            {
                return roadSensor.changeToRightLane;
            }
        }

        public bool startCrossing
        {
            get
            {
                return roadSensor.startCrossing;
            }
        }

        public bool isOnABridge
        {
            get
            {
                return roadSensor.isBridge;
            }
        }

        /// <summary>
        /// Expansion-joint and power-line results are flags computed by their own sensors.
        /// </summary>
        public bool HasExpansionJointEntities
        {
            get
            {
                return expansionJointSensor.ExpasionJointDetected;
            }
        }

        /// <summary>
        /// Raises OnConeCollision only when it has subscribers.
        /// </summary>
        private void ConeCollision()
        {
            if (ObjectUtil.IsNotNull(OnConeCollision))
            {
                OnConeCollision();
            }
        }

        public bool HasPowerLineEntities
        {
            get
            {
                return powerLineSensor.PowerLineDetected;
            }
        }

        /// <summary>
        /// As with the other custom events, add and remove forward to the stop-trigger sensor's
        /// delegates.
        /// </summary>
        public event Action OnStopTriggerEnterFromRightAngle
        {
            add
            {
                stopTriggerSensor.onStopTriggerEnterFromRightAngle += value;
            }
            remove
            {
                stopTriggerSensor.onStopTriggerEnterFromRightAngle -= value;
            }
        }

        public event Action OnStopTriggerExit
        {
            add
            {
                stopTriggerSensor.onStopTriggerExit += value;
            }
            remove
            {
                stopTriggerSensor.onStopTriggerExit -= value;
            }
        }


        /// <summary>
        /// The angle range and the left and right distances are passed to the proximity sensor
        /// unchanged.
        /// </summary>
        public bool HasEntitiesOfTypesAround(List<Tags> entityTag, Vector2 angle, float distanceFromRight, float distanceFromLeft, float offset = 0)
        {
            return proximitySensor.HasEntitiesOfTypesAround(entityTag, angle, distanceFromRight, distanceFromLeft, offset);
        }

        public bool HasEntitiesOfTypesInLowerDistance(List<Tags> entityTag, float distance, float offset, float entityOffset)
        {
            // This controller's transform is passed as the reference point for distances.
            return proximitySensor.HasEntitiesOfTypesInLowerDistance(entityTag, distance, offset, transform, entityOffset);
        }

        public bool HasEntitiesOfTypesInLowerDistanceInLayer(List<Tags> entityTag, float distance, float offset, float entityOffset, string layer)
        {
            // Only this query guards against a missing proximity sensor, returning false instead
            // of forwarding.
            if (ObjectUtil.IsNull(proximitySensor))
            {
                return false;
            }

            return proximitySensor.HasEntitiesOfTypesInLowerDistanceInLayer(entityTag, distance, offset, transform, entityOffset, layer);
        }

        /// <summary>
        /// Emergency-area subscriptions go to the braking-area sensor's OnVehicleDecelerating
        /// delegate.
        /// </summary>
        public event Action<bool> OnEmergencyArea
        {
            add
            {
                breakAreaSensor.OnVehicleDecelerating += value;
            }
            remove
            {
                breakAreaSensor.OnVehicleDecelerating -= value;
            }
        }

        public event Action<bool> OnExpansionJointSensorActivated
        {
            add
            {
                expansionJointSensor.OnActivation += value;
            }
            remove
            {
                expansionJointSensor.OnActivation -= value;
            }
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
        /// Forwards the finalize call to each listed sensor in list order.
        /// </summary>
        public void FinalizeInScene()
        {
            foreach (var sensor in sensorsList)
            {
                sensor.FinalizeInScene();
            }
        }

        /// <summary>
        /// The four bus-stop events all forward to matching delegates on the bus-stop sensor.
        /// </summary>
        public event Action<BusStopPassengersDescriptor> OnBusStopNearby
        {
            add
            {
                busStopSensor.OnBusStopNearby += value;
            }
            remove
            {
                busStopSensor.OnBusStopNearby -= value;
            }
        }

        public event Action<BusStopPassengersDescriptor> OnBusStopDetected
        {
            add
            {
                busStopSensor.OnBusStopDetected += value;

            }
            remove
            {
                busStopSensor.OnBusStopDetected -= value;
            }
        }

        public event Action<BusStopPassengersDescriptor> OnBusStopMissing
        {
            add
            {
                busStopSensor.OnBusStopMissing += value;
            }
            remove
            {
                busStopSensor.OnBusStopMissing -= value;

            }
        }

        public event Action<BusStopPassengersDescriptor> OnBusStopEnter
        {
            add
            {
                busStopSensor.OnBusStopEnter += value;
            }
            remove
            {
                busStopSensor.OnBusStopEnter -= value;

            }
        }

        /// <summary>
        /// An explicit interface implementation, so it can be reached only through an
        /// IVehiclePerceptionController reference.
        /// </summary>
        bool IVehiclePerceptionController.HasBusStopEntities
        {
            get
            {
                return busStopSensor.BusStopDetected;
            }
        }

        public BusStopPassengersDescriptor GetNextBusStopEntity
        {
            get
            {
                // Calls GetNextBusStop on every read rather than storing a result.
                return busStopSensor.GetNextBusStop();
            }
        }
        public event Action<bool> OnCeilingChanged
        {
            add
            {
                // Ceiling changes are raised by the ceiling sensor; IsRoofed reads that sensor's
                // IsIn flag.
                ceilingSensor.onCeilingChanged += value;
            }
            remove
            {
                ceilingSensor.onCeilingChanged -= value;
            }
        }

        public bool IsRoofed
        {
            get
            {
                return ceilingSensor.IsIn;
            }
        }

        /// <summary>
        /// Unlike HasRailway, this reads the railway sensor itself.
        /// </summary>
        public bool InARailway
        {
            get
            {
                return railwaySensor.RailwayDetected;
            }
        }

        /// <summary>
        /// Answered by the proximity radar sensor, which was given the radar stimuli in
        /// InitSensors.
        /// </summary>
        public bool[] HasEntitiesInThisDistances(float[] distances)
        {
            return proximityRadarSensor.HasEntitiesInThisDistances(distances); 
        }
    }
}
