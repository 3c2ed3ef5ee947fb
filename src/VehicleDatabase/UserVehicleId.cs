namespace VehicleDatabase
{
    /// <summary>
    /// Ids of the user vehicles of the vehicle database, as constants (for ConstPopup fields).
    /// </summary>
    public static class UserVehicleId
    {
    }
}
