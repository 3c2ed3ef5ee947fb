/*
 * Recomputes the priority flags on every Update from three stimulus sequences given to Init:
 * signals, reserved nodes and traffic vehicles. Each check first resets its fields, then sets them
 * from what the sequences yield at that moment. A flag therefore stays true only while some
 * current stimulus backs it. Other code reads the results through the public fields.
 */
using System.Collections.Generic;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Sensor
{
    /// <summary>
    /// Reads the traffic stimuli: the stop and traffic light the vehicle is facing (and in which phase of the
    /// intersection it is), whether that light guards a railway crossing, the reserved nodes it stepped on
    /// (vehicle or pedestrian crossing) and whether an emergency vehicle comes behind.
    /// </summary>
    [System.Serializable]
    public class PrioritySensor : SensorBase
    {
        [HideInInspector] public bool detectedStop;
        [HideInInspector] public PrioritySignalStimulus.IntersectionStatus detectedStopStatus = PrioritySignalStimulus.IntersectionStatus.None;
        [HideInInspector] public bool detectedTrafficLight;
        /// <summary>
        /// CheckSignals does not reset this, so it keeps the color of the last light seen. Read it
        /// only while detectedTrafficLight is true.
        /// </summary>
        [HideInInspector] public TSTrafficLight.LightType detectedTrafficLightColor;
        [HideInInspector] public PrioritySignalStimulus.IntersectionStatus detectedTrafficLightStatus = PrioritySignalStimulus.IntersectionStatus.None;
        [HideInInspector] public bool detectedRailwayStop;
        [HideInInspector] public bool detectedVehicleReservedNode;
        [HideInInspector] public bool detectedPedestrianReservedNode;
        [HideInInspector] public bool isEmergencyVehicleBehind;
        /// <summary>
        /// Holds float.MaxValue when no emergency vehicle is found.
        /// </summary>
        [HideInInspector] public float emergencyVehicleDistance;

        /// <summary>
        /// The sequences are stored as given and enumerated again on each Update, so whatever they
        /// yield at that moment is what counts.
        /// </summary>
        private IEnumerable<PrioritySignalStimulus> Signals { get; set; }
        private IEnumerable<TrafficReservedNodeStimulus> Nodes { get; set; }
        private IEnumerable<TrafficVehicleStimulus> Vehicles { get; set; }

        public void Init(IEnumerable<PrioritySignalStimulus> signals, IEnumerable<TrafficReservedNodeStimulus> nodes,
            IEnumerable<TrafficVehicleStimulus> vehicles)
        {
            Signals = signals;
            Nodes = nodes;
            Vehicles = vehicles;
        }

        public override void Update()
        {
            if (!enabled) return;

            CheckSignals();
            CheckReservedNodes();
            CheckEmergencyVehicles();
        }

        private void CheckSignals()
        {
            // Resetting before the loop makes each Update reflect only the signals present now.
            // Without it, a stop that is no longer seen would stay detected.
            detectedStop = false;
            detectedStopStatus = PrioritySignalStimulus.IntersectionStatus.None;
            detectedTrafficLight = false;
            detectedTrafficLightStatus = PrioritySignalStimulus.IntersectionStatus.None;
            detectedRailwayStop = false;

            foreach (var signal in Signals)
            {
                // A stop counts only when ShouldStop is set, and a light only when
                // ShouldDoTrafficLight is set. If several signals of one type qualify, the last
                // one enumerated sets the status.
                if (signal.signalType == PrioritySignalStimulus.SignalType.Stop && signal.ShouldStop)
                {
                    detectedStop = true;
                    detectedStopStatus = Phase(signal.Status);
                }
                else if (signal.signalType == PrioritySignalStimulus.SignalType.TrafficLight && signal.ShouldDoTrafficLight)
                {
                    detectedTrafficLight = true;
                    detectedTrafficLightStatus = Phase(signal.Status);
                    detectedTrafficLightColor = signal.TrafficLightColor;
                    // The railway flag follows the light that set the status. It is false when
                    // that light has no trafficLight reference or lacks the Railway tag.
                    detectedRailwayStop = ObjectUtil.IsNotNull(signal.trafficLight) && signal.trafficLight.gameObject.HasTag(Tags.Railway);
                }
            }
        }

        // A signal seen ahead and not crossed yet is one before which the vehicle may still stop.
        private static PrioritySignalStimulus.IntersectionStatus Phase(PrioritySignalStimulus.IntersectionStatus status)
        {
            return status == PrioritySignalStimulus.IntersectionStatus.Seen ? PrioritySignalStimulus.IntersectionStatus.Possible : status;
        }

        private void CheckReservedNodes()
        {
            detectedVehicleReservedNode = false;
            detectedPedestrianReservedNode = false;

            foreach (var node in Nodes)
            {
                // Each node sets one of two flags by its PedestrianNode value, so both flags are
                // true when nodes of both kinds are present.
                if (node.PedestrianNode)
                {
                    detectedPedestrianReservedNode = true;
                }
                else
                {
                    detectedVehicleReservedNode = true;
                }
            }
        }

        private void CheckEmergencyVehicles()
        {
            isEmergencyVehicleBehind = false;
            emergencyVehicleDistance = float.MaxValue;

            foreach (var vehicle in Vehicles)
            {
                // Only emergency vehicles count, and the stored distance is the smallest among
                // them: stimuli at 40 and 25 give 25.
                if (!vehicle.IsEmergencyVehicle()) continue;

                isEmergencyVehicleBehind = true;
                emergencyVehicleDistance = Mathf.Min(emergencyVehicleDistance, vehicle.Distance);
            }
        }

        /// <summary>
        /// The sensor holds no subscriptions, so there is nothing to undo here.
        /// </summary>
        public override void FinalizeInScene()
        {
        }
    }
}
