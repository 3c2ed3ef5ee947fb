/*
 * Marks trailers as a distinct serializable Vehicle type with no added members.
 */
using System;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class Trailer : Vehicle
    {
    }
}
