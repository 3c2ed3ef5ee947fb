using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VehicleDatabase.DataModel
{
    /// <summary>
    /// A serializable list of the vehicle database, with the checked operations of its collections.
    /// </summary>
    [Serializable]
    public class ListWrapper<T> : IEnumerable<T>
    {
        [SerializeField] protected List<T> list = new List<T>();

        public int Count { get { return list.Count; } }

        public T this[int index]
        {
            get { return list[index]; }
        }

        public void Add(T item)
        {
            list.Add(item);
        }

        /// <summary>
        /// Adds the item unless the list already has it.
        /// </summary>
        public bool AddUnique(T item)
        {
            if (list.Contains(item))
            {
                return false;
            }
            list.Add(item);
            return true;
        }

        public bool Remove(T item)
        {
            return list.Remove(item);
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        /// <summary>
        /// Removes every occurrence of the item.
        /// </summary>
        public int RemoveAll(T item)
        {
            return list.RemoveAll(element => Equals(element, item));
        }

        public void Clear()
        {
            list.Clear();
        }

        public bool Contains(T item)
        {
            return list.Contains(item);
        }

        public int FindIndex(Predicate<T> match)
        {
            return list.FindIndex(match);
        }

        public bool IsEmpty()
        {
            return list.Count == 0;
        }

        public void ForEach(Action<T> action)
        {
            list.ForEach(action);
        }

        /// <summary>
        /// Exchanges the items at two positions.
        /// </summary>
        public void Swap(int first, int second)
        {
            var item = list[first];
            list[first] = list[second];
            list[second] = item;
        }

        public bool IsIndexValid(int index)
        {
            return index >= 0 && index < list.Count;
        }

        public void Set(int index, T item)
        {
            list[index] = item;
        }

        /// <summary>
        /// Sets the item at the index unless another position already has it.
        /// </summary>
        public bool SetUnique(int index, T item)
        {
            var position = list.IndexOf(item);
            if (position >= 0 && position != index)
            {
                return false;
            }
            list[index] = item;
            return true;
        }

        public virtual void CopyFrom(ListWrapper<T> other)
        {
            list.Clear();
            list.AddRange(other.list);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
