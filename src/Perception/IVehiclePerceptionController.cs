/*
 * Declares what the user vehicle's sensors report. State is read through properties, with one
 * enabled flag per sensor group, and changes are pushed through events. Queries look for tagged
 * entities around the vehicle. The Action<bool> events pass a flag, as
 * ExpansionJointSensor.OnActivation and ParkingSensor.onActivation do: true when a state starts
 * and false when it ends.
 */
using System;
using System.Collections.Generic;
using Perception.Stimulus;
using TellaDor.Services.Passengers;
using UnityEngine;

namespace Perception
{
    /// <summary>
    /// What the sensors of the user vehicle perceive around it: road, lanes and priority signals,
    /// blind spot, parking sensor, bus stops, ceiling, railway and other entities.
    /// </summary>
    public interface IVehiclePerceptionController
    {
        bool IsPerceptionEnabled { get; }

        #region Road

        bool IsRoadSensorEnabled { get; }
        bool IsInCorrectLane { get; }
        bool IsDrivingInOppositeDirection { get; }
        /// <summary>
        /// changeToLeftLane, changeToRightLane, startCrossing and isOnABridge keep their lower-case
        /// names; renaming them breaks every implementer and caller at once.
        /// </summary>
        bool changeToLeftLane { get; }
        bool changeToRightLane { get; }
        bool startCrossing { get; }
        bool isOnABridge { get; }

        #endregion

        #region Priority

        bool IsPrioritySensorEnabled { get; }
        bool HasStop { get; }
        /// <summary>
        /// The statuses are PrioritySignalStimulus.IntersectionStatus values. PrioritySensor stores
        /// None when no signal is seen, and turns Seen into Possible before storing a status.
        /// </summary>
        PrioritySignalStimulus.IntersectionStatus CurrentStopStatus { get; }
        bool HasTrafficLight { get; }
        /// <summary>
        /// PrioritySensor does not reset its own light color when no light is seen, so a color
        /// means something only while HasTrafficLight is true.
        /// </summary>
        TSTrafficLight.LightType TrafficLightColor { get; }
        PrioritySignalStimulus.IntersectionStatus CurrentTrafficLightStatus { get; }
        bool HasSteppedOnReservedNode { get; }
        bool HasSteppedOnPedestrianCrossing { get; }
        bool HasEmergencyVehicleBehind { get; }
        float EmergencyVehicleDistance { get; }

        #endregion

        #region Blind spot

        bool IsBlindSpotSensorEnabled { get; }
        bool IsEntityInBlindSpot { get; }
        bool IsEntityInBlindSpotOnTheLeft { get; }
        bool IsEntityInBlindSpotOnTheRight { get; }

        #endregion

        #region Proximity, cones, stop triggers and braking areas

        bool IsProximitySensorEnabled { get; }
        bool IsProximityRadarSensorEnabled { get; }
        bool IsConeSensorEnabled { get; }
        /// <summary>
        /// These three events take no arguments: they only say that something happened, and a
        /// subscriber gets no state from them.
        /// </summary>
        event Action OnConeCollision;
        bool IsStopTriggerSensorEnabled { get; }
        event Action OnStopTriggerEnterFromRightAngle;
        event Action OnStopTriggerExit;
        bool IsBreakingAreaSensorEnabled { get; }
        event Action<bool> OnEmergencyArea;
        event Action<bool> OnBladeDraggingActivated;

        #endregion

        #region Parking sensor

        bool IsParkingSensorEnabled { get; }
        bool IsParkingSensorActivated { get; }
        bool IsEntityInParkingSensor { get; }
        float LeftDistanceDetectedInParkingSensor { get; }
        float RightDistanceDetectedInParkingSensor { get; }
        float DistanceDetectedInParkingSensor { get; }
        float RelativeDistanceDetectedInParkingSensor { get; }
        /// <summary>
        /// ParkingSensor computes this kind of value with float.CompareTo: -1 when the left ray is
        /// nearer, 1 when the right one is, and 0 when they are equal.
        /// </summary>
        int ParkingSensorDistanceComparer { get; }
        event Action<bool> OnParkingSensorActivated;

        #endregion

        #region Bus stops

        bool HasBusStopEntities { get; }
        /// <summary>
        /// GetNextBusStopEntity is a property despite its verb-like name. The four events below
        /// each pass the BusStopPassengersDescriptor concerned.
        /// </summary>
        BusStopPassengersDescriptor GetNextBusStopEntity { get; }
        event Action<BusStopPassengersDescriptor> OnBusStopNearby;
        event Action<BusStopPassengersDescriptor> OnBusStopDetected;
        event Action<BusStopPassengersDescriptor> OnBusStopMissing;
        event Action<BusStopPassengersDescriptor> OnBusStopEnter;

        #endregion

        #region Ceiling, railway, expansion joints and power lines

        bool IsRoofed { get; }
        event Action<bool> OnCeilingChanged;
        bool HasRailway { get; }
        bool InARailway { get; }
        bool IsExpansionJointSensorEnabled { get; }
        bool HasExpansionJointEntities { get; }
        event Action<bool> OnExpansionJointSensorActivated;
        bool IsPowerLineSensorEnabled { get; }
        bool HasPowerLineEntities { get; }

        #endregion

        #region Entities around

        /// <summary>
        /// entityTag is a list, so one call can match several entity types; offset defaults to 0.
        /// </summary>
        bool HasEntitiesOfTypesAround(List<Tags> entityTag, Vector2 angle, float distanceFromRight, float distanceFromLeft, float offset = 0);

        bool HasEntitiesOfTypesInLowerDistance(List<Tags> entityTag, float distance, float offset, float entityOffset);

        bool HasEntitiesOfTypesInLowerDistanceInLayer(List<Tags> entityTag, float distance, float offset, float entityOffset, string layer);

        /// <summary>
        /// For each distance, whether there is an entity in front of the vehicle nearer than it.
        /// </summary>
        bool[] HasEntitiesInThisDistances(float[] distances);

        #endregion
    }
}
