/*
 * Implements the data bus service by passing every read, subscribe and write to one DataBusTable
 * that it owns. Readiness starts true, and InitializeInScene only sets it again and raises
 * OnServiceReady. FinalizeInScene clears the table, so the next scene starts from an empty one.
 */
using System;
using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// Data bus of the replay (instructor post) and of the training manager edition: no vehicle writes it live, the
    /// replay players write the recorded values. It is not a scene service of the scene's list: it is ready from its
    /// creation.
    /// </summary>
    public class ReplayDataBusService : IDataBusService
    {
        /// <summary>
        /// The single store behind every member; BusInfo passes through the table's BusInfo.
        /// </summary>
        private readonly DataBusTable _table = new DataBusTable();

        public string ServiceName
        {
            get { return GetType().ToString(); }
        }

        /// <summary>
        /// True from construction, so callers that check readiness before InitializeInScene already
        /// see it ready.
        /// </summary>
        public bool IsServiceReady { get; private set; } = true;

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public Dictionary<DataBusKey, DataBusObject> BusInfo
        {
            get { return _table.BusInfo; }
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            IsServiceReady = true;
            if (OnServiceReady != null)
            {
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            // OnExerciseEndInScene leaves the table as it is; only scene finalization empties it.
            _table.Clear();
        }

        public void OnExerciseEndInScene()
        {
        }

        public DataBusObject Read(DataBusKey id) { return _table.Read(id); }
        public T Read<T>(DataBusKey id) { return _table.Read<T>(id); }
        public bool TryRead(DataBusKey id, out DataBusObject data) { return _table.TryRead(id, out data); }
        public bool TryRead<T>(DataBusKey id, out T data) { return _table.TryRead(id, out data); }
        public bool TryRead(string key, out DataBusObject data) { return _table.TryRead(key, out data); }
        /// <summary>
        /// The bool passed to Subscribe selects the kind, as the method names pair them: false for
        /// every write, true for changes only.
        /// </summary>
        public void SubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback) { _table.Subscribe(false, id, callback); }
        public void UnsubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback) { _table.Unsubscribe(false, id, callback); }
        public void SubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback) { _table.Subscribe(true, id, callback); }
        public void UnsubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback) { _table.Unsubscribe(true, id, callback); }
        public void Write(DataBusKey id, object data) { _table.Write(id, data); }
    }
}
