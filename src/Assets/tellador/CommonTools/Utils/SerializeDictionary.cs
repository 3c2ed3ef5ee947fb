/*
 * Unity serializes only the two lists. Before saving, the dictionary's pairs are copied into them
 * in enumeration order. After loading, the dictionary is rebuilt from them by index, so key i
 * pairs with value i.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.tellador.CommonTools.Utils
{
    /// <summary>
    /// Dictionary that Unity can serialize: its pairs are kept in two lists of keys and values.
    /// </summary>
    [Serializable]
    public class SerializeDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
    {
        [SerializeField] private List<TKey> _keys = new List<TKey>();
        [SerializeField] private List<TValue> _values = new List<TValue>();

        public SerializeDictionary() { }

        public SerializeDictionary(IEqualityComparer<TKey> comparer) : base(comparer) { }

        public void OnBeforeSerialize()
        {
            _keys.Clear();
            _values.Clear();
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                _keys.Add(pair.Key);
                _values.Add(pair.Value);
            }
        }

        public void OnAfterDeserialize()
        {
            Clear();
            // Pairs beyond the shorter list are dropped. A repeated key keeps its last value,
            // because the indexer overwrites where Add would throw.
            for (int i = 0; i < Math.Min(_keys.Count, _values.Count); i++)
            {
                this[_keys[i]] = _values[i];
            }
        }
    }
}
