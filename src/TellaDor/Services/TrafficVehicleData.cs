namespace TellaDor.Services
{
    /// <summary>
    /// Class that holds minimum data for Light/Heavy Traffic vehicles
    /// </summary>
    public class TrafficVehicleData
    {
        /// <summary>
        /// The type of the vehicle
        /// </summary>
        private TSLaneInfo.VehicleType _vehicleType;

        /// <summary>
        /// The speed of the vehicle
        /// </summary>
        private float _vehicleSpeed;

        /// <summary>
        /// The length of the vehicle
        /// </summary>
        private float _vehicleLength;

        /// <summary>
        /// The height of the vehicle
        /// </summary>
        private float _vehicleHeight;

        /// <summary>
        /// Constructor for initializing member variables 
        /// for TrafficVehicleData class
        /// </summary>
        /// <param name="vehicleType"> type of the vehicle </param>
        /// <param name="vehicleSpeed"> speed of the vehicle </param>
        /// <param name="vehicleLength"> length of the vehicle </param>
        /// <param name="vehicleHeight"> height of the vehicle</param>
        public TrafficVehicleData(
            TSLaneInfo.VehicleType vehicleType,
            float vehicleSpeed,
            float vehicleLength,
            float vehicleHeight)
        {
            // There are no setters, so these values cannot change after construction.
            _vehicleType = vehicleType;
            _vehicleSpeed = vehicleSpeed;
            _vehicleLength = vehicleLength;
            _vehicleHeight = vehicleHeight;
        }

        /// <summary>
        /// Getter for Vehicle Type
        /// </summary>
        public TSLaneInfo.VehicleType VehicleType { get { return _vehicleType; } }

        /// <summary>
        /// Getter for Vehicle Speed
        /// </summary>
        public float VehicleSpeed { get { return _vehicleSpeed; } }

        /// <summary>
        /// Getter for Vehicle Length
        /// </summary>
        public float VehicleLength { get { return _vehicleLength; } }

        /// <summary>
        /// Getter for Vehicle Height
        /// </summary>
        public float VehicleHeight { get { return _vehicleHeight; } }

    }   // TrafficVehicleData
}   // TellaDor.Services
