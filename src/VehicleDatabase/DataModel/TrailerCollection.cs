/*
 * A concrete, serializable DatabaseCollection that holds the vehicle database's Trailer items.
 */
using System;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class TrailerCollection : DatabaseCollection<Trailer>
    {
    }
}
