using System;

namespace TellaDor.Services
{
    /// <summary>
    /// Raised for a vehicle near a node. Every field except the emergency flag is fixed at
    /// construction.
    /// </summary>
    public class VehicleAroundEventsArg : EventArgs
    {
        /// <value> Data of the vehicle that has caused the event</value>
        private TrafficVehicleData _trafficVehicleData;
        /// <value> Distance of the event</value>
        private float _distance;
        /// <value> Node where the event has occurred</value>
        private TSPoints _node;
        /// <value> Flag indicating whether the vehicle is an emergency car</value>
        private bool _isEmergencyCar;

        /// <summary>
        /// Constructor for initializing member variables 
        /// for VehicleAroundEventsArg class
        /// </summary>
        /// <param name="trafficVehicleData"> data of the vehicle that has caused the event</param>
        /// <param name="distance"> distance of the event</param>
        /// <param name="node"> node where the event has occurred</param>
        public VehicleAroundEventsArg(TrafficVehicleData trafficVehicleData, float distance, TSPoints node, bool isEmergencyCar)
        {
            // Nothing is checked for null, so the vehicle data and node can arrive null.
            _trafficVehicleData = trafficVehicleData;
            _distance = distance;
            _node = node;
            _isEmergencyCar = isEmergencyCar;
        }

        /// <summary>
        /// Getter for TrafficVehicleData
        /// </summary>
        public TrafficVehicleData TrafficVehicleData { get { return _trafficVehicleData; } }

        /// <summary>
        /// Getter for Distance
        /// </summary>
        public float Distance { get { return _distance; } }

        /// <summary>
        /// Getter for Node
        /// </summary>
        public TSPoints Node { get { return _node; } }

        /// <summary>
        /// get or set for IsEmergencyCar
        /// </summary>
        public bool IsEmergencyCar 
        {
            get { return _isEmergencyCar; }
            set { _isEmergencyCar = value; }
        }

    }   // VehicleAroundEventsArg
}   // TellaDor.Services
