// Stand-in for Leap.Unity.SerializableDictionary (Leap Motion Unity modules): a dictionary that Unity can
// serialize, so its entries are kept in two serialized lists (keys and values) that Instantiate copies.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Leap.Unity
{
    public class SerializableDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        [SerializeField]
        private List<TKey> _keys = new List<TKey>();

        [SerializeField]
        private List<TValue> _values = new List<TValue>();

        public TValue this[TKey key]
        {
            get
            {
                var index = _keys.IndexOf(key);
                if (index < 0)
                {
                    throw new KeyNotFoundException("The key " + key + " is not in the dictionary.");
                }
                return _values[index];
            }
            set
            {
                var index = _keys.IndexOf(key);
                if (index < 0)
                {
                    _keys.Add(key);
                    _values.Add(value);
                }
                else
                {
                    _values[index] = value;
                }
            }
        }

        public void Add(TKey key, TValue value)
        {
            if (_keys.Contains(key))
            {
                throw new System.ArgumentException("An item with the same key has already been added: " + key);
            }
            _keys.Add(key);
            _values.Add(value);
        }

        public bool ContainsKey(TKey key)
        {
            return _keys.Contains(key);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            for (var i = 0; i < _keys.Count; i++)
            {
                yield return new KeyValuePair<TKey, TValue>(_keys[i], _values[i]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
