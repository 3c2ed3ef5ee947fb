namespace VehicleFactory
{
    /// <summary>
    /// Information on the traffic entities that the traffic vehicle factory creates
    /// </summary>
    public class TrafficVehicleInfo
    {
        /// <summary>
        /// Traffic entity types
        /// </summary>
        public enum Id
        {
            Pedestrian,
            BicycleExclusive,
            Dumper,
            Mixta3CX
        }
    }
}
