using System;
using System.Collections.Generic;

namespace TellaDor.Services {
    /// <summary>
    /// Interface for the DataBus service, which holds publish-subscribe messages system
    /// </summary>
    public interface IDataBusService : ISceneService {
        /// <summary>
        /// Gets the bus information dictionary.
        /// </summary>
        /// <value>The bus info.</value>
        Dictionary<DataBusKey, DataBusObject> BusInfo { get; }

        /// <summary>
        /// Reads the specified key
        /// This is used to read data from the bus. If the key was not used previously an Exception will be throw.
        /// All dummy data in the bus will be disregarded
        /// A copy of the data will be returned via reference
        /// </summary>
        /// <returns>The read.</returns>
        /// <param name="id">Identifier.</param>
        /// 
        DataBusObject Read(DataBusKey id);


        /// <summary>
        /// Reads the specified key casting to the type T
        /// This is used to read data from the bus. If the key was not used previously an Exception will be throw.
        /// If the casting fails an exception will be throw
        /// This method returns only a copy of the value, previously casted
        /// </summary>
        /// <returns>The read.</returns>
        /// <param name="id">Identifier.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        T Read<T>(DataBusKey id);


        /// <summary>
        /// Tries the read
        /// This is used to read data from the bus. Returns True if the key was found. 
        /// All dummy data will be disregarded. If the key is not found returns false.
        /// </summary>
        /// <returns><c>true</c>, if read was tryed, <c>false</c> otherwise.</returns>
        /// <param name="id">Identifier.</param>
        /// <param name="data">Data.</param>
        bool TryRead(DataBusKey id, out DataBusObject data);
        
        /// <summary>
        /// Tries the read
        /// This is used to read data from the bus. Returns True if the key was found. 
        /// All dummy data will be disregarded. If the key is not found returns false.
        /// </summary>
        /// <returns><c>true</c>, if read was tryed, <c>false</c> otherwise.</returns>
        /// <param name="id">Identifier.</param>
        /// <param name="data">Data.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        bool TryRead<T>(DataBusKey id, out T data);
        
        /// <summary>
        /// Tries the read direct
        /// This is used to read data from the bus directly from the string key. Returns True if the key was found. 
        /// All dummy data will be disregarded. If the key is not found returns false.
        /// </summary>
        /// <returns><c>true</c>, if read was tryed, <c>false</c> otherwise.</returns>
        /// <param name="id">Identifier.</param>
        /// <param name="data">Data.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        bool TryRead(string key, out DataBusObject data);


        /// <summary>
        /// Subscribes the on write value.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="callback">Callback.</param>
        void SubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback);

        /// <summary>
        /// Unsubscribes the on write value.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="callback">Callback.</param>
        void UnsubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback);

        /// <summary>
        /// Subscribes the on change value.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="callback">Callback.</param>
        void SubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback);

        /// <summary>
        /// Unsubscribes the on change value.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="callback">Callback.</param>
        void UnsubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback);

        /// <summary>
        /// Writes the specified data
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="data">Data.</param>
        void Write(DataBusKey id, object data);
    }
}
