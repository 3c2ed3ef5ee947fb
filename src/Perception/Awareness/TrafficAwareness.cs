/*
 * Turns traffic service events about stops, traffic lights, reserved nodes, lanes and vehicles
 * behind into stimuli for the consciousness. Zenject injects the service and then calls Init,
 * which subscribes one handler per event. OnDestroy removes the same ten handlers so the service
 * stops calling into a destroyed component. Every handler except the reserved-node one refreshes a
 * stimulus; that one adds a new stimulus each time.
 */
using Perception.Stimulus;
using TellaDor.Services;
using Zenject;

namespace Perception.Awareness
{
    public class TrafficAwareness : AwarenessBase
    {
        [Inject]
        private ITrafficService trafficService;

        /// <summary>
        /// Zenject runs [Inject] methods after field injection, so trafficService is already set
        /// here.
        /// </summary>
        [Inject]
        private void Init()
        {
            trafficService.StopWatched += OnStopSeen;
            trafficService.StopCrossed += OnStopCrossed;
            trafficService.StopFinished += OnLeaveStop;
            trafficService.TrafficLightWatched += OnTrafficLightSeen;
            trafficService.TrafficLightCrossed += OnTrafficLightCrossed;
            trafficService.TrafficLightFinished += OnLeaveTrafficLight;
            trafficService.PlacedInPriorityNode += OnStepOnReservedNode;
            trafficService.NewNodeReached += OnNodeReached;
            trafficService.VehicleBehind += OnVehicleBehind;
            trafficService.UpdatedLaneInfo += OnLaneInfoUpdate;
        }

        private void OnDestroy()
        {
            trafficService.StopWatched -= OnStopSeen;
            trafficService.StopCrossed -= OnStopCrossed;
            trafficService.StopFinished -= OnLeaveStop;
            trafficService.TrafficLightWatched -= OnTrafficLightSeen;
            trafficService.TrafficLightCrossed -= OnTrafficLightCrossed;
            trafficService.TrafficLightFinished -= OnLeaveTrafficLight;
            trafficService.PlacedInPriorityNode -= OnStepOnReservedNode;
            trafficService.NewNodeReached -= OnNodeReached;
            trafficService.VehicleBehind -= OnVehicleBehind;
            trafficService.UpdatedLaneInfo -= OnLaneInfoUpdate;
        }

        /// <summary>
        /// Stop handlers pass only a status (Seen for watched, Doing for crossed, Finished for
        /// left); the TSPoints argument is not used.
        /// </summary>
        private void OnStopSeen(TSPoints tsPoints)
        {
            consciousness.RefreshStimulus(
                new PrioritySignalStimulus(PrioritySignalStimulus.IntersectionStatus.Seen, this));
        }

        private void OnStopCrossed(TSPoints tsPoints)
        {
            consciousness.RefreshStimulus(
                new PrioritySignalStimulus(PrioritySignalStimulus.IntersectionStatus.Doing, this));
        }

        private void OnLeaveStop(TSPoints tsPoints)
        {
            consciousness.RefreshStimulus(
                new PrioritySignalStimulus(PrioritySignalStimulus.IntersectionStatus.Finished, this));
        }

        /// <summary>
        /// Traffic light handlers map the same three statuses but also hand the light itself to the
        /// stimulus.
        /// </summary>
        private void OnTrafficLightSeen(TSTrafficLight tsTrafficLight)
        {
            consciousness.RefreshStimulus(
                new PrioritySignalStimulus(tsTrafficLight, PrioritySignalStimulus.IntersectionStatus.Seen, this));
        }

        private void OnTrafficLightCrossed(TSTrafficLight tsTrafficLight)
        {
            consciousness.RefreshStimulus(
                new PrioritySignalStimulus(tsTrafficLight, PrioritySignalStimulus.IntersectionStatus.Doing, this));
        }

        private void OnLeaveTrafficLight(TSTrafficLight tsTrafficLight)
        {
            consciousness.RefreshStimulus(
                new PrioritySignalStimulus(tsTrafficLight, PrioritySignalStimulus.IntersectionStatus.Finished, this));
        }

        private void OnStepOnReservedNode(TSPoints tsPoints)
        {
            consciousness.AddStimulus(new TrafficReservedNodeStimulus(tsPoints, this));
        }

        private void OnNodeReached(LaneInfo laneInfo)
        {
            consciousness.RefreshStimulus(new RoadStimulus(laneInfo, this));
        }

        /// <summary>
        /// Differs from OnNodeReached only in passing true as the third constructor argument.
        /// </summary>
        private void OnLaneInfoUpdate(LaneInfo laneInfo)
        {
            consciousness.RefreshStimulus(new RoadStimulus(laneInfo, this, true));
        }

        /// <summary>
        /// The event argument is passed through unchanged to the vehicle stimulus.
        /// </summary>
        private void OnVehicleBehind(VehicleAroundEventsArg vehicleAroundEventsArg)
        {
            consciousness.RefreshStimulus(new TrafficVehicleStimulus(vehicleAroundEventsArg, this));
        }
    }
}
