namespace RouteCreator
{

    /// <summary>
    /// Utility class that contains information about the route
    /// </summary>
    [System.Serializable]
    public class RouteInfo
    {
        /// <summary>
        /// Public fields and a parameterless constructor let XmlSerializer read and write this as
        /// the info element.
        /// </summary>
        public int[] vehicleType;
        public int loopType;
        public float speed;
        public int amount;
        public float frecuency;
        public string name = string.Empty;

        public RouteInfo()
        {
        }
    }
}
