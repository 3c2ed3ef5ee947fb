/*
 * Marks motor vehicles as a distinct serializable Vehicle type with no added members.
 */
using System;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class MotorVehicle : Vehicle
    {
    }
}
