using System;
using TellaDor.Services.Network.Messages;
using Zenject;
using UnityEngine.Networking;

namespace TellaDor.Services
{
    /// <summary>
    /// Also an IExerciseDataEvent. To unregister a client handler, keep the NetworkMessageID
    /// returned by RegisterClientMessageHandler. Server handlers are unregistered by NetMessageType
    /// instead.
    /// </summary>
    public interface INetworkMessageService: IGlobalService, IExerciseDataEvent {
       
        /// <summary>
        /// The callback uses the same ExerciseDataReceived delegate as OnExerciseDataReceived.
        /// </summary>
        void RequestExerciseConfiguration(ExerciseDataReceived callback);

        /// <summary>
        /// Register a net message with his specific code and type for the client
        /// </summary>
        /// <returns>The register client message handler.</returns>
        /// <param name="type">Type.</param>
        /// <param name="callback">Callback.</param>
        /// <typeparam name="T">NetMessage type</typeparam>
        NetworkMessageID RegisterClientMessageHandler<T>(NetMessageType type, NetMessageDelegate<BaseNetMessage> callback) where T : BaseNetMessage, new();

        /// <summary>
        /// Register a net message with his specific code and custom callback for the server
        /// </summary>
        /// <returns>The register server message handler.</returns>
        /// <param name="type">Type.</param>
        /// <param name="callback">Callback.</param>
        void RegisterServerMessageHandler(NetMessageType type, NetworkMessageDelegate callback);

        /// <summary>
        /// Unregisters the remaining messages.
        /// </summary>
        void UnregisterRemainingMessages();

        /// <summary>
        /// Unregister a existing client message with his net message id
        /// </summary>
        /// <param name="id">Identifier.</param>
        void UnRegisterClientMessageHandler(NetworkMessageID id);
        /// <summary>
        /// Unregister a existing client message with his net message id
        /// </summary>
        /// <param name="id">Identifier.</param>
        void UnRegisterServerMessageHandler(NetMessageType type);

        /// <summary>
        /// Registers the server Broadcast message.
        /// </summary>
        /// <param name="netMsgID">Net message I.</param>
        void RegisterServerBroadcastAll<T>(NetMessageType netMessageType) where T : BaseNetMessage, new();


        /// <summary>
        /// Registers the server broadcast others.
        /// </summary>
        /// <param name="netMessageType">Net message type.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        void RegisterServerBroadcastOthers<T>(NetMessageType netMessageType) where T : BaseNetMessage, new();

        
        /// <summary>
        /// Just Send without data
        /// </summary>
        /// <param name="type">Type.</param>
        void ClientSendMessageToServer(NetMessageType type);
        /// <summary>
        /// Send net message to server
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="message">Message.</param>
        void ClientSendMessageToServer(NetMessageType type, BaseNetMessage message);

        /// <summary>
        /// The event carries a NetError, the same type that ClientSendErrorMessage sends.
        /// </summary>
        event Action<NetError> onNetError;
        void ClientSendErrorMessage(NetError errorId);

        /// <summary>
        /// Server-side sends go to all clients, to the others, or to one NetworkConnection. Client
        /// sends go through ClientSendMessageToServer.
        /// </summary>
        void ServerSendMessageToAll(NetMessageType type, BaseNetMessage message);
        void ServerSendMessageToOthers(NetMessageType type, BaseNetMessage message);
        void ServerSendMessageToClient(NetworkConnection client, NetMessageType type, BaseNetMessage message);
    }

}
