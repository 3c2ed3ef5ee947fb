/*
 * Wraps a nearby traffic vehicle's event data as a Traffic_Vehicle stimulus, exposing its
 * distance, vehicle type and emergency flag, and is forgotten two seconds after detection.
 */
using TellaDor.Services;
using Perception.Awareness;

namespace Perception.Stimulus {

    public class TrafficVehicleStimulus : StimulusBase {

        private const float LifeTime = 2f;
        private VehicleAroundEventsArg vehicle;

        public float Distance { get { return vehicle.Distance; } }
        public TSLaneInfo.VehicleType VehicleType { get { return vehicle.TrafficVehicleData.VehicleType; } }

        public TrafficVehicleStimulus(VehicleAroundEventsArg vehicle, IAwareness awareness) : base(Type.Traffic_Vehicle, awareness) {
            this.vehicle = vehicle;
        }

        public override object Source {
            get { return vehicle; }
        }

        /// <summary>
        /// Compares vehicle types only, so two different vehicles of the same type count as the
        /// same source.
        /// </summary>
        public override bool IsSameSource(object other) {
            return (other as VehicleAroundEventsArg).TrafficVehicleData.VehicleType == vehicle.TrafficVehicleData.VehicleType;
        }

        public override bool ShouldBeForgotten() {
            // For example, a stimulus detected at time 10 is forgotten once the current time
            // passes 12.
            return CurrentTime - detectedTimeStamp > LifeTime;
        }

        public bool IsEmergencyVehicle() { return vehicle.IsEmergencyCar; }
    }

}
