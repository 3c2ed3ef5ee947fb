/*
 * Declares id-based access over a list so callers can treat its elements as references to Items by
 * id. IntIdCollection is the simplest case: each element is itself the id, so every member maps
 * straight onto the list.
 */
using System;
using System.Collections.Generic;

namespace VehicleDatabase.DataModel
{
    public abstract class IdCollection<T> : ListWrapper<T>
    {
        public abstract IEnumerable<int> GetIds();
        public abstract int GetIdByIndex(int index);
        public abstract void AddIdFromItem(Item item);
        public abstract bool ExistsId(int id);
        /// <summary>
        /// The bool reports whether the id was set; VariableValues returns false when the id is
        /// already present.
        /// </summary>
        public abstract bool SetUniqueIdFromItem(int index, Item item);
        public abstract void SetIdFromItem(int index, Item item);
    }

    [Serializable]
    public class IntIdCollection : IdCollection<int>
    {
        public override IEnumerable<int> GetIds()
        {
            return this;
        }

        public override int GetIdByIndex(int index)
        {
            return this[index];
        }

        public override void AddIdFromItem(Item item)
        {
            Add(item.id);
        }

        public override bool ExistsId(int id)
        {
            return Contains(id);
        }

        public override bool SetUniqueIdFromItem(int index, Item item)
        {
            return SetUnique(index, item.id);
        }

        public override void SetIdFromItem(int index, Item item)
        {
            Set(index, item.id);
        }
    }
}
