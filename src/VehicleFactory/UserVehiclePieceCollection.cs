namespace VehicleFactory
{
    /// <summary>
    /// The pieces of a user vehicle of the vehicle database.
    /// </summary>
    [System.Serializable]
    public class UserVehiclePieceCollection : BaseVehiclePieceCollection
    {
    }
}
