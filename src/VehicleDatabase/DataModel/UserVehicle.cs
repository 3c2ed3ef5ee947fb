/*
 * User vehicle that references one motor vehicle and an ordered list of trailers by id, plus a key
 * and its own variable values.
 */
using System;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class UserVehicle : ItemWithVariables
    {
        public string key;
        public int motorVehicleId;
        public IntIdCollection trailersId = new IntIdCollection();

        public void AddTrailer(int id)
        {
            trailersId.Add(id);
        }

        /// <summary>
        /// Takes a list index, unlike UserData.RemoveTrailer, which takes an id.
        /// </summary>
        public void RemoveTrailer(int index)
        {
            trailersId.RemoveAt(index);
        }

        public override void Copy<T>(T o)
        {
            base.Copy(o);
            var other = o as UserVehicle;
            key = other.key;
            motorVehicleId = other.motorVehicleId;
            trailersId.CopyFrom(other.trailersId);
        }
    }
}
