/*
 * Routes UNET messages by NetMessageType for both the host and the client. On the client, each
 * type can have several callbacks in clientHandlers, each with its own NetworkMessageID. A single
 * UNET handler per type reads the typed message and passes it to every callback in that list. When
 * a type's last callback is removed, its UNET handler is unregistered. Registrations made while no
 * connection exists go into unregisteredMessages and are applied when a client connects. Starting
 * the host registers the exercise-request, not-ready and error-relay handlers, and stopping it
 * clears both handler tables. GlobalInitialization must run first so that these network events are
 * received at all.
 */
using TellaDor.Services.Network.Messages;
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using Zenject;
using System.Linq;

namespace TellaDor.Services
{
    public class NetworkMessageService : MonoBehaviour, INetworkMessageService
    {
        [Inject]
        private INetworkService netService;

        [Inject]
        private IContextService context;

        /// <summary>
        /// Id of the current exercise-parameters callback. It is replaced on each request, so only
        /// one such callback stays registered.
        /// </summary>
        private NetworkMessageID exerciseParametersMessageID;

        [Inject]
        private IGUIService guiService;

        /// <summary>
        /// Registrations made while the network service reports no connection, with their mode, id,
        /// type and UNET delegate.
        /// </summary>
        private List<UnregisterMessage> unregisteredMessages = new List<UnregisterMessage>();
        /// <summary>
        /// The presence of a key means a UNET handler for that type has already been registered or
        /// queued. The list holds every callback that receives the message.
        /// </summary>
        public Dictionary<NetMessageType, List<RegisteredHandler>> clientHandlers = new Dictionary<NetMessageType, List<RegisteredHandler>>();
        /// <summary>
        /// Holds one delegate per type, and a later registration of the same type overwrites the
        /// earlier one.
        /// </summary>
        public Dictionary<NetMessageType, NetworkMessageDelegate> serverHandlers = new Dictionary<NetMessageType, NetworkMessageDelegate>();

        public string ServiceName
        {
            get { return GetType().ToString(); }
        }

        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public event ExerciseDataReceived OnExerciseDataReceived;

        /// <summary>
        /// Hooks the network events before IsServiceReady is set and OnServiceReady is raised, so
        /// listeners never see a ready service without them.
        /// </summary>
        public void GlobalInitialization()
        {
            Initialize();

            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        private void Initialize()
        {
            netService.OnClientConnected += OnClientConnected;
            netService.OnHostStarted += OnHostStarted;
            netService.OnHostStopped += OnHostStopped;
        }

        /// <summary>
        /// Removes the same three subscriptions that Initialize adds.
        /// </summary>
        public void Dispose()
        {
            netService.OnClientConnected -= OnClientConnected;
            netService.OnHostStarted -= OnHostStarted;
            netService.OnHostStopped -= OnHostStopped;
        }

        #region Net Service Events Handling

        /// <summary>
        /// Each registration is queued instead if the network service is not connected, and is
        /// applied in OnClientConnected.
        /// </summary>
        void OnHostStarted()
        {
            RegisterServerMessageHandler(NetMessageType.EXERCISE_PARAMETERS_REQUEST, SendExerciseConfiguration);
            RegisterServerMessageHandler(NetMessageType.CLIENT_NOT_READY, OnClientNotReady);

            RegisterErrorMessage();
        }

        void OnHostStopped()
        {
            // This runs before clientHandlers is cleared because it looks up errorMessage's id
            // inside clientHandlers.
            UnRegisterErrorMessage();

            serverHandlers.Clear();
            clientHandlers.Clear();
        }

        #endregion

        private void SendExerciseConfiguration(NetworkMessage msg)
        {
            var message = new ExerciseParametersNetMessage(context.CurrentExerciseConfiguration, context.ModifiedExerciseParameteres);
            // The reply goes only to msg.conn, the connection that sent the request.
            ServerSendMessageToClient(msg.conn, NetMessageType.EXERCISE_PARAMETERS, message);
        }

        /// <summary>
        /// In client mode, setting the event to null drops all earlier subscribers, so only this
        /// callback gets the answer. The previous handler id is removed so the response is not
        /// passed on twice. The request is sent in every mode.
        /// </summary>
        public void RequestExerciseConfiguration(ExerciseDataReceived callback)
        {
            if (netService.NetworkMode == NETWORK_MODE.CLIENT)
            {
                OnExerciseDataReceived = null;
                OnExerciseDataReceived += callback;

                if (ObjectUtil.IsNotNull(exerciseParametersMessageID))
                {
                    UnRegisterClientMessageHandler(exerciseParametersMessageID);
                }

                exerciseParametersMessageID = RegisterClientMessageHandler<ExerciseParametersNetMessage>(NetMessageType.EXERCISE_PARAMETERS, OnExerciseReceived);
            }

            ClientSendMessageToServer(NetMessageType.EXERCISE_PARAMETERS_REQUEST);
        }

        void OnClientNotReady(NetworkMessage msg)
        {
            NetworkServer.SetClientNotReady(msg.conn);
        }

        void OnClientConnected(NetworkConnection conn)
        {
            // Queued registrations are applied first, and then the error handler is registered
            // again, replacing its previous id.
            ApplyUnregisteredMessages();

            RegisterErrorMessage();
        }

        /// <summary>
        /// Forwards the configuration and the modified parameters to the requester, then marks the
        /// client ready. It runs for every EXERCISE_PARAMETERS message while registered.
        /// </summary>
        void OnExerciseReceived(BaseNetMessage message)
        {
            Debug.Log(string.Format("OnExerciseParameterMessageHandler [{0}]", message.GetHashCode()));
            var telladorMessage = message as ExerciseParametersNetMessage;
            if (OnExerciseDataReceived != null)
            {
                OnExerciseDataReceived(telladorMessage.ExerciseConfiguration, telladorMessage.ExerciseParameters);
            }

            netService.IsClientReady = true;
        }

        /// <summary>
        /// Client entries are registered on the now-live connection with their original ids. Host
        /// entries are registered on NetworkServer.
        /// </summary>
        void ApplyUnregisteredMessages()
        {
            foreach (var unregisteredMessage in unregisteredMessages)
            {
                if (unregisteredMessage.Mode.Equals(NETWORK_MODE.CLIENT))
                {
                    RegisterClientMessageHandler(unregisteredMessage.MessageType, unregisteredMessage.NetDelegate, unregisteredMessage.Id);
                }
                else
                {
                    RegisterServerMessageHandler(unregisteredMessage.MessageType, unregisteredMessage.NetDelegate);
                }
            }

            // Only client entries leave the queue, so host entries remain and are registered again
            // on every later connection.
            unregisteredMessages.RemoveAll(message => message.Mode.Equals(NETWORK_MODE.CLIENT));
        }

        /// <summary>
        /// ToList copies each handler list because removing entries modifies it. cleanUp is false
        /// so that no dictionary key is removed while Keys is being enumerated. A single
        /// UnRegisterTypeHandler afterwards drops every emptied type and its UNET handler.
        /// </summary>
        public void UnregisterRemainingMessages()
        {
            foreach (var messageType in clientHandlers.Keys)
            {
                foreach (var handler in clientHandlers[messageType].ToList())
                {
                    UnRegisterClientMessageHandler(handler.MessageId, false);
                }
            }

            UnRegisterTypeHandler();
        }

        #region Client Send Messages

        public void ClientSendMessageToServer(NetMessageType type)
        {
            ClientSendMessageToServer(type, new EmptyNetMessage());
        }

        public void ClientSendMessageToServer(NetMessageType type, BaseNetMessage message)
        {
            // Messages sent while not connected are dropped without error.
            if (!netService.IsConnected())
            {
                return;
            }

            netService.Connection.Send((short)type, message);
        }

        #endregion

        #region Client Register Message Handler

        /// <summary>
        /// The registered check must run before AddHandler, because AddHandler creates the key. For
        /// example, with two ERROR registrations the first creates the list and registers or queues
        /// the UNET reader, and the second is only appended and gets its own id.
        /// </summary>
        public NetworkMessageID RegisterClientMessageHandler<T>(NetMessageType type, NetMessageDelegate<BaseNetMessage> callback) where T : BaseNetMessage, new()
        {
            var id = NetworkMessageID.Create();
            var messageRegistered = NetMessageAlreadyRegistered(type);

            AddHandler(type, new RegisteredHandler(id, callback));

            if (messageRegistered)
            {
                return id;
            }

            RegisterClientMessageHandler(type, ClientReceiveMessage<T>(type), id);

            return id;
        }

        public void UnRegisterClientMessageHandler(NetworkMessageID id)
        {
            UnRegisterClientMessageHandler(id, true);
        }

        /// <summary>
        /// The id is searched under every type, since an id is not tied to a type here. With
        /// cleanUp set to true, types left empty are unregistered right away.
        /// </summary>
        void UnRegisterClientMessageHandler(NetworkMessageID id, bool cleanUp)
        {
            foreach (var type in clientHandlers.Keys)
            {
                UnRegisterClientMessageHandler(type, id);
            }

            if (cleanUp)
            {
                UnRegisterTypeHandler();
            }
        }

        /// <summary>
        /// Removes only the first handler with a matching id, and does nothing if the type has no
        /// list.
        /// </summary>
        void UnRegisterClientMessageHandler(NetMessageType type, NetworkMessageID id)
        {
            if (!NetMessageAlreadyRegistered(type))
            {
                return;
            }

            var registeredHandler = clientHandlers[type].FirstOrDefault(t => t.MessageId.Equals(id));
            if (ObjectUtil.IsNotNull(registeredHandler))
            {
                clientHandlers[type].Remove(registeredHandler);
            }
        }

        /// <summary>
        /// ToList snapshots the empty types because keys cannot be removed while the dictionary is
        /// being enumerated. The UNET handler is unregistered only if a connection exists.
        /// </summary>
        void UnRegisterTypeHandler()
        {
            foreach (NetMessageType messageType in clientHandlers.Keys.Where(messageType => !clientHandlers[messageType].Any()).ToList())
            {
                clientHandlers.Remove(messageType);

                if (netService.IsConnected())
                {
                    netService.Connection.UnregisterHandler((short)messageType);
                }
            }
        }


        /// <summary>
        /// The message handler delegate for this client.
        /// Each message is parsed into the given messages type
        /// And dispatched to each delegate in the caller subscribers.
        /// </summary>
        /// <param name="netMessageType">Net Message Type</param>
        /// <typeparam name="T">BaseNetMessage Message Type</typeparam>
        NetworkMessageDelegate ClientReceiveMessage<T>(NetMessageType netMessageType) where T : BaseNetMessage, new()
        {
            // The list is read when a message arrives, not when the handler is registered, so
            // callbacks added later through AddHandler also receive the message.
            return (msg) =>
            {
                // Reads and parse the network message
                var message = msg.ReadMessage<T>();

                // dispatch the message to all the registered handlers
                foreach (var handle in clientHandlers[netMessageType])
                {
                    handle.Callback(message);
                }
            };
        }

        /// <summary>
        /// When no connection exists, the delegate is queued with CLIENT mode and the caller's id
        /// for ApplyUnregisteredMessages.
        /// </summary>
        void RegisterClientMessageHandler(NetMessageType type, NetworkMessageDelegate callback, NetworkMessageID id)
        {
            if (!netService.IsConnected())
            {
                unregisteredMessages.Add(new UnregisterMessage(NETWORK_MODE.CLIENT, id, type, callback));
                return;
            }

            netService.Connection.RegisterHandler((short)type, callback);
        }

        void AddHandler(NetMessageType type, RegisteredHandler handler)
        {
            if (!NetMessageAlreadyRegistered(type))
            {
                clientHandlers[type] = new List<RegisteredHandler>();
            }
            clientHandlers[type].Add(handler);
        }

        bool NetMessageAlreadyRegistered(NetMessageType type)
        {
            return clientHandlers.ContainsKey(type);
        }

        #endregion

        #region Server Send Messages

        public void ServerSendMessageToAll(NetMessageType type, BaseNetMessage message)
        {
            SendToAll(type, message);
        }

        public void ServerSendMessageToClient(NetworkConnection client, NetMessageType type, BaseNetMessage message)
        {
            // A null connection is ignored, so iterating NetworkServer.connections can pass null
            // entries without a send.
            if (ObjectUtil.IsNull(client) || ObjectUtil.IsNull(client.connectionId))
            {
                return;
            }
            NetworkServer.SendToClient(client.connectionId, (short)type, message);
        }

        public void ServerSendMessageToOthers(NetMessageType type, BaseNetMessage message)
        {
            SendToOthers(type, message, netService.Connection);
        }

        #endregion

        #region Server Register Message Handlers

        /// <summary>
        /// Stores the callback and registers it directly on NetworkServer when connected, otherwise
        /// queues it as a HOST entry with a fresh id.
        /// </summary>
        public void RegisterServerMessageHandler(NetMessageType type, NetworkMessageDelegate callback)
        {
            if (!netService.IsConnected())
            {
                unregisteredMessages.Add(new UnregisterMessage(NETWORK_MODE.HOST, NetworkMessageID.Create(), type, callback));

                return;
            }

            serverHandlers[type] = callback;
            NetworkServer.RegisterHandler((short)type, callback);
        }

        /// <summary>
        /// Does nothing for a type that is not in serverHandlers.
        /// </summary>
        public void UnRegisterServerMessageHandler(NetMessageType type)
        {
            if (serverHandlers.ContainsKey(type))
            {
                serverHandlers.Remove(type);
                NetworkServer.UnregisterHandler((short)type);
            }
        }

        #endregion

        #region Server Broadcasting Message 

        /// <summary>
        /// Registers a server handler that re-reads an incoming message as T and sends it to every
        /// connection, including the sender.
        /// </summary>
        public void RegisterServerBroadcastAll<T>(NetMessageType netMessageType) where T : BaseNetMessage, new()
        {
            RegisterServerMessageHandler(netMessageType, ServerToAll<T>(netMessageType));
        }

        public void RegisterServerBroadcastOthers<T>(NetMessageType netMessageType) where T : BaseNetMessage, new()
        {
            RegisterServerMessageHandler(netMessageType, ServerToOthers<T>(netMessageType));
        }

        NetworkMessageDelegate ServerToAll<T>(NetMessageType netMessageType) where T : BaseNetMessage, new()
        {
            return msg => SendToAll(netMessageType, msg.ReadMessage<T>());
        }

        NetworkMessageDelegate ServerToOthers<T>(NetMessageType netMessageType) where T : BaseNetMessage, new()
        {
            // msg.conn is the sender, and SendToOthers skips it.
            return msg => SendToOthers(netMessageType, msg.ReadMessage<T>(), msg.conn);
        }

        static void SendToAll(NetMessageType type, BaseNetMessage message)
        {
            NetworkServer.SendToAll((short)type, message);
        }

        void SendToOthers(NetMessageType netMessageType, BaseNetMessage msg, NetworkConnection conn)
        {
            foreach (var otherConn in NetworkServer.connections)
            {
                // Compares by reference, so only that exact connection object is excluded.
                if (!ReferenceEquals(otherConn, conn))
                {
                    ServerSendMessageToClient(otherConn, netMessageType, msg);
                }
            }
        }

        #endregion

        #region Error Message

        public event Action<NetError> onNetError;

        /// <summary>
        /// The host relays PI_ERROR to the other clients. The client ERROR handler is replaced
        /// rather than added, so running this both on host start and on client connect leaves only
        /// one NetOnError callback.
        /// </summary>
        void RegisterErrorMessage()
        {
            RegisterServerBroadcastOthers<ErrorNetMessage>(NetMessageType.PI_ERROR);

            if (ObjectUtil.IsNotNull(errorMessage))
            {
                UnRegisterClientMessageHandler(errorMessage);
            }

            errorMessage = RegisterClientMessageHandler<ErrorNetMessage>(NetMessageType.ERROR, NetOnError);
        }

        void UnRegisterErrorMessage()
        {
            UnRegisterServerMessageHandler(NetMessageType.PI_ERROR);
            UnRegisterClientMessageHandler(errorMessage);
        }

        /// <summary>
        /// Shows the popup before raising onNetError, which receives the error id carried by the
        /// message.
        /// </summary>
        void NetOnError(BaseNetMessage netmsg)
        {
            ErrorNetMessage telladorMessage = netmsg as ErrorNetMessage;
            guiService.ShowConfigurationNoAvailablePopup();
            if (ObjectUtil.IsNotNull(onNetError))
            {
                onNetError(telladorMessage.errorId);
            }
        }

        private NetworkMessageID errorMessage;

        /// <summary>
        /// Sent as ERROR, which the client-side NetOnError handles.
        /// </summary>
        public void ClientSendErrorMessage(NetError errorId)
        {
            ClientSendMessageToServer(NetMessageType.ERROR, new ErrorNetMessage(errorId));
        }

        #endregion
    }
}
