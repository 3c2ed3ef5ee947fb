/*
 * Base record for database entries with a name and an id. A variant also carries per-item variable
 * values and copies them along with the id and name.
 */
using System;

namespace VehicleDatabase.DataModel
{
    [System.Serializable]
    public class Item
    {
        public string name;
        public int id;

        public virtual void Copy<T>(T other) where T : Item
        {
            id = other.id;
            name = other.name;
        }

        public override string ToString()
        {
            return string.Format("Id: {0:d} Name: {1}", id, name);
        }
    }

    public class ItemWithVariables : Item
    {
        public VariableValues values;

        public ItemWithVariables()
        {
            values = new VariableValues();
        }

        public override void Copy<T>(T o)
        {
            base.Copy(o);
            // o must be an ItemWithVariables; otherwise other is null and reading its values
            // throws.
            var other = o as ItemWithVariables;
            values.CopyFrom(other.values);
        }
    }
}
