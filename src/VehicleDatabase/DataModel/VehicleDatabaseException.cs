using System;

namespace VehicleDatabase.DataModel
{
    /// <summary>
    /// A wrong use of the vehicle database data (a variable read as another type, a value never written).
    /// </summary>
    public class VehicleDatabaseException : Exception
    {
        public VehicleDatabaseException(string message) : base(message)
        {
        }
    }
}
