/*
 * A concrete, serializable DatabaseCollection that holds the vehicle database's MotorVehicle
 * items.
 */
using System;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class MotorVehicleCollection : DatabaseCollection<MotorVehicle>
    {
    }
}
