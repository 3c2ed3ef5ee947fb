/*
 * Base for motor vehicles and trailers: an item carrying variable values, with no members of its
 * own.
 */
using System;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class Vehicle : ItemWithVariables
    {
    }
}
