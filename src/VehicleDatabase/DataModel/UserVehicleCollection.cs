/*
 * A concrete, serializable DatabaseCollection that holds the vehicle database's UserVehicle items.
 */
using System;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class UserVehicleCollection : DatabaseCollection<UserVehicle>
    {
    }
}
