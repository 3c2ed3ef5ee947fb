/*
 * Generic list of Items that hands out ids and names not yet in use. Create and Duplicate both
 * call GetUniqueId, which can also avoid ids passed in from other collections. They also call
 * GetUniqueName, which raises a trailing number until the name is free. The remaining members are
 * linear lookups by id or name over the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class DatabaseCollection<T> : ListWrapper<T> where T : Item, new()
    {
        public virtual T Create()
        {
            return Create(GetIds());
        }

        /// <summary>
        /// The extra ids let a caller avoid ids taken elsewhere, not just ids in this collection.
        /// </summary>
        public T Create(IEnumerable<int> othersId)
        {
            var item = new T();
            item.id = GetUniqueId(othersId);
            item.name = GetUniqueName();
            Add(item);
            return item;
        }

        public bool Duplicate(int index)
        {
            return Duplicate(index, GetIds());
        }

        /// <summary>
        /// Returns false for an invalid index. Copy brings over the original's id and name, so both
        /// are replaced afterward; the name starts from the copied one, so Car2 becomes Car3.
        /// </summary>
        public bool Duplicate(int index, IEnumerable<int> othersId)
        {
            if (!IsIndexValid(index)) return false;

            var originalItem = this[index];
            var newItem = new T();

            newItem.Copy(originalItem);
            newItem.id = GetUniqueId(othersId);
            newItem.name = GetUniqueName(newItem.name);

            this.Add(newItem);

            //move the new item one position right over the origin item.
            var originPos = index + 1;
            var newItemPos = this.Count - 1;
            this.Swap(originPos, newItemPos);

            return true;
        }

        public T GetByName(string name)
        {
            return this.FirstOrDefault(item => item.name == name);
        }

        public T GetById(int id)
        {
            return this.FirstOrDefault(item => item.id == id);
        }

        public bool ContainsId(int id)
        {
            return GetIds().Contains(id);
        }

        /// <summary>
        /// Lazy; an id with no matching item yields null in its place.
        /// </summary>
        public IEnumerable<T> GetByIds(IEnumerable<int> ids)
        {
            return ids.Select(id => GetById(id));
        }

        public IEnumerable<int> GetIds()
        {
            return this.Select(item => item.id);
        }

        /// <summary>
        /// Returns null when every item's id is in ids.
        /// </summary>
        public T GetFirstExceptIds(IEnumerable<int> ids)
        {
            return list.FirstOrDefault(item => ids.All(id => item.id != id));
        }

        public bool RemoveById(int id)
        {
            var item = GetById(id);
            return Remove(item);
        }

        public int FindIndexById(int id)
        {
            return FindIndex(item => item.id == id);
        }

        /// <summary>
        /// Returns the smallest free id from 0 up to one less than the number of ids gathered, else
        /// the maximum plus one. With {0,1,3}, i=2 is missing, so the result is 2. With {0,1,2},
        /// none of 0..2 is free, so the result is 3. Empty input gives 0.
        /// </summary>
        public int GetUniqueId(IEnumerable<int> othersId)
        {
            var ids = GetIds().Concat(othersId).ToArray();

            if (!ids.Any())
                return 0;

            for (int i = 0; i < ids.Length; i++)
            {
                var exists = true;
                for (int j = 0; j < ids.Length; j++)
                {
                    if (ids[j] != i) continue;
                    exists = false;
                    break;
                }

                if (exists)
                {
                    return i;
                }
            }

            return ids.Max() + 1;

        }

        public int GetUniqueId()
        {
            return GetUniqueId(Enumerable.Empty<int>());
        }

        public bool IsNameUnique(string name)
        {
            return this.All(item => item.name != name);
        }

        public string GetUniqueName()
        {
            return GetUniqueName(typeof(T).Name + "0");
        }

        /// <summary>
        /// Recursive. A taken name with trailing digits has them incremented (Car9 to Car10, Car09
        /// to Car10); otherwise 0 is appended (Car to Car0). A digit run too large for an int makes
        /// Convert.ToInt32 throw.
        /// </summary>
        public string GetUniqueName(string name)
        {
            if (!IsNameUnique(name))
            {
                string pattern = @"(\d+)$";

                if (Regex.Match(name, pattern, RegexOptions.RightToLeft).Success)
                {
                    name = Regex.Replace(name, pattern,
                        m => (Convert.ToInt32(m.Groups[1].Value) + 1).ToString());
                    return GetUniqueName(name);
                }

                name += "0";
                return GetUniqueName(name);
            }

            return name;
        }

        public string[] NameToStringArray()
        {
            return this.Select(item => item.name).ToArray();
        }

        public DatabaseCollection<TX> CastItem<TX>() where TX : Item, new()
        {
            var castCollection = new DatabaseCollection<TX>();
            // Cast is evaluated inside the loop and throws InvalidCastException at the first item
            // that is not a TX.
            var castItems = this.Cast<TX>();
            foreach (var item in castItems)
            {
                castCollection.Add(item);
            }
            return castCollection;
        }
    }
}
