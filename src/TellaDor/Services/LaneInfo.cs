using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Holds one lane's data, its travel direction, allowed vehicle types, connector and its index
    /// in StreetInfo's lane list.
    /// </summary>
    public class LaneInfo
    {
        /// <value>Lane information</value>
        private TSLaneInfo _lane;

        /// <value>Lane's direction in which traffic moves</value>
        private Vector3 _laneDirection;

        /// <value>List of vehicle types that are allowed in this lane</value>
        private List<TSLaneInfo.VehicleType> _allowedVehicleTypes;

        /// <value>Lane connector</value>
        private TSLaneConnector _connector;

        /// <value>ID of lane in Lane list of StreetInfo class</value>
        private int _id;

        /// <summary>
        /// Constructor that copies all the values from the given lane object
        /// </summary>
        /// <param name="lane">Object to be copied</param>
        public LaneInfo(LaneInfo lane)
        {
            // A null argument throws NullReferenceException here.
            _lane = lane.Lane;
            _laneDirection = lane.LaneDirection;
            // The list is shared, not copied, so adding or removing types through either object
            // changes both.
            _allowedVehicleTypes = lane.AllowedVehicleTypes;
            _connector = lane.Connector;
            _id = lane.Id;
        }

        /// <summary>
        /// Getter and setter property for lane
        /// </summary>
        public TSLaneInfo Lane
        {
            get { return _lane; }
            set { _lane = value; }
        }

        /// <summary>
        /// Getter and setter property for lane direction
        /// </summary>
        public Vector3 LaneDirection
        {
            get { return _laneDirection; }
            set { _laneDirection = value; }
        }

        /// <summary>
        /// Getter and setter property for allowed vehicle types
        /// </summary>
        public List<TSLaneInfo.VehicleType> AllowedVehicleTypes
        {
            get { return _allowedVehicleTypes; }
            set { _allowedVehicleTypes = value; }
        }

        /// <summary>
        /// Getter and setter property for lane connector
        /// </summary>
        public TSLaneConnector Connector
        {
            get { return _connector; }
            set { _connector = value; }
        }
        /// <summary>
        /// Getter and setter property for ID
        /// </summary>
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Base Constructor
        /// Assigns new values to member variables
        /// </summary>
        public LaneInfo()
        {
            // Allowed types start as null, not empty, so callers must check for null before
            // iterating. The id stays 0 and the connector keeps its default.
            _lane = new TSLaneInfo();
            _laneDirection = Vector3.zero;
            _allowedVehicleTypes = null;
        }

    }
}
