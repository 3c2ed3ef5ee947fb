namespace VehicleFactory
{
    /// <summary>
    /// The pieces of a trailer of the vehicle database.
    /// </summary>
    [System.Serializable]
    public class TrailerPieceCollection : BaseVehiclePieceCollection
    {
    }
}
