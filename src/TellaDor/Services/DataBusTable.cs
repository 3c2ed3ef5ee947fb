/*
 * Backs the data bus with an in-memory table keyed by DataBusKey. Write stores the value in place
 * and then notifies the subscribers registered under the key's numeric id. Write subscribers are
 * called first. After them come either all change subscribers, when the value changed, or only
 * those that subscribed since the key's last write. Reads return fresh DataBusObject copies, while
 * BusInfo exposes the live dictionary and its stored objects. Clear drops both the values and the
 * subscriptions.
 */
using System;
using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// The values and the subscriptions of a data bus: each key keeps its last written value; a write notifies the
    /// key's write subscribers, and its change subscribers when the value differs from the previous one (a new change
    /// subscriber, which has heard no value yet, hears the next write). Reads give copies of the stored objects. Shared
    /// by the data bus services.
    /// </summary>
    public class DataBusTable
    {
        /// <summary>
        /// Keys here are compared with DataBusKeyComparer, while the subscription tables below use
        /// the key's int id.
        /// </summary>
        private readonly Dictionary<DataBusKey, DataBusObject> _busInfo = new Dictionary<DataBusKey, DataBusObject>(new DataBusKeyComparer());
        private readonly Dictionary<int, Action<DataBusObject>> _onWrite = new Dictionary<int, Action<DataBusObject>>();
        private readonly Dictionary<int, Action<DataBusObject>> _onChange = new Dictionary<int, Action<DataBusObject>>();
        /// <summary>
        /// Change subscribers that have not yet been notified; every write of the key empties its
        /// entry.
        /// </summary>
        private readonly Dictionary<int, Action<DataBusObject>> _newOnChange = new Dictionary<int, Action<DataBusObject>>();

        public Dictionary<DataBusKey, DataBusObject> BusInfo
        {
            get { return _busInfo; }
        }

        public DataBusObject Read(DataBusKey id)
        {
            DataBusObject data;
            if (!TryRead(id, out data))
            {
                // Reading a key that was never written, or a null key, throws instead of returning
                // null.
                throw new KeyNotFoundException("DataBus key not written: " + id);
            }
            return data;
        }

        public T Read<T>(DataBusKey id)
        {
            // The stored value is cast directly, so a type mismatch throws InvalidCastException;
            // for example, a boxed int read as float fails.
            return (T)Read(id).Value;
        }

        public bool TryRead(DataBusKey id, out DataBusObject data)
        {
            DataBusObject stored;
            if (id != null && _busInfo.TryGetValue(id, out stored))
            {
                data = new DataBusObject(stored.Id, stored.Value);
                return true;
            }
            data = null;
            return false;
        }

        public bool TryRead<T>(DataBusKey id, out T data)
        {
            DataBusObject stored;
            if (TryRead(id, out stored) && stored.Value is T)
            {
                data = (T)stored.Value;
                return true;
            }
            data = default(T);
            return false;
        }

        /// <summary>
        /// Linear search on the key's string; the first entry whose key matches is returned.
        /// </summary>
        public bool TryRead(string key, out DataBusObject data)
        {
            foreach (var pair in _busInfo)
            {
                if (pair.Key.key == key)
                {
                    data = new DataBusObject(pair.Value.Id, pair.Value.Value);
                    return true;
                }
            }
            data = null;
            return false;
        }

        public void Subscribe(bool onChange, DataBusKey id, Action<DataBusObject> callback)
        {
            Add(onChange ? _onChange : _onWrite, id, callback);
            if (onChange)
            {
                // Also queued as new, so the next write reaches this callback even if the value
                // does not change.
                Add(_newOnChange, id, callback);
            }
        }

        public void Unsubscribe(bool onChange, DataBusKey id, Action<DataBusObject> callback)
        {
            Remove(onChange ? _onChange : _onWrite, id, callback);
            if (onChange)
            {
                Remove(_newOnChange, id, callback);
            }
        }

        private static void Add(Dictionary<int, Action<DataBusObject>> subscriptions, DataBusKey id, Action<DataBusObject> callback)
        {
            Action<DataBusObject> current;
            subscriptions.TryGetValue(id.id, out current);
            // Delegates are combined, so subscribing the same callback twice makes it run twice
            // per notification.
            subscriptions[id.id] = current + callback;
        }

        private static void Remove(Dictionary<int, Action<DataBusObject>> subscriptions, DataBusKey id, Action<DataBusObject> callback)
        {
            Action<DataBusObject> current;
            if (subscriptions.TryGetValue(id.id, out current))
            {
                // Removes one occurrence of the callback; the entry is deleted once no callback
                // remains.
                current -= callback;
                if (current == null)
                {
                    subscriptions.Remove(id.id);
                }
                else
                {
                    subscriptions[id.id] = current;
                }
            }
        }

        public void Write(DataBusKey id, object data)
        {
            DataBusObject stored;
            // Equals compares the boxed values, so writing 3 after 3f counts as a change.
            bool changed = !_busInfo.TryGetValue(id, out stored) || !Equals(stored.Value, data);
            if (stored == null)
            {
                stored = new DataBusObject(id, data);
                _busInfo.Add(id, stored);
            }
            else
            {
                stored.Value = data;
            }

            Action<DataBusObject> callback;
            if (_onWrite.TryGetValue(id.id, out callback))
            {
                callback(new DataBusObject(id, data));
            }
            Action<DataBusObject> newSubscribers;
            if (_newOnChange.TryGetValue(id.id, out newSubscribers))
            {
                // Pending new subscribers are taken off on every write, whether or not the else
                // branch below notifies them.
                _newOnChange.Remove(id.id);
            }
            // Example: with 5 stored and A subscribed earlier, B subscribes on change. Writing 5
            // again calls only B. Writing 6 instead would call A and B.
            if (changed && _onChange.TryGetValue(id.id, out callback))
            {
                callback(new DataBusObject(id, data));
            }
            else if (newSubscribers != null)
            {
                newSubscribers(new DataBusObject(id, data));
            }
        }

        public void Clear()
        {
            _busInfo.Clear();
            _onWrite.Clear();
            _onChange.Clear();
            _newOnChange.Clear();
        }
    }
}
