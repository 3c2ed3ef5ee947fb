// Stand-in for UnityEngine.Networking.NetworkConnection (UNet HLAPI): one end of a link between the server
// and a client, either in the same process (a host's local client) or a TCP socket on the loopback; a
// background thread reads its framed messages, which are handled on the main thread by NetworkDispatcher.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine.Networking
{
    public class NetworkConnection
    {
        public int connectionId;
        public string address;
        public bool isReady;
        public NetworkError lastError;

        internal readonly bool serverSide;
        internal readonly Dictionary<short, NetworkMessageDelegate> handlers;
        internal NetworkConnection localPeer;

        private readonly object sendLock = new object();
        private TcpClient socket;
        private NetworkStream stream;
        private volatile bool closed;

        internal NetworkConnection(int connectionId, string address, bool serverSide, Dictionary<short, NetworkMessageDelegate> handlers)
        {
            this.connectionId = connectionId;
            this.address = address;
            this.serverSide = serverSide;
            this.handlers = handlers;
        }

        public bool isConnected { get; private set; }

        internal bool isLocal
        {
            get { return localPeer != null; }
        }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        public void UnregisterHandler(short msgType)
        {
            handlers.Remove(msgType);
        }

        public bool Send(short msgType, MessageBase msg)
        {
            var writer = new NetworkWriter();
            writer.StartMessage(msgType);
            msg.Serialize(writer);
            writer.FinishMessage();
            return SendWriter(writer, 0);
        }

        // Sends what the writer holds: a message framed by StartMessage and FinishMessage.
        public bool SendWriter(NetworkWriter writer, int channelId)
        {
            // channelId is ignored here: every frame goes over the single ordered TCP stream, or
            // to the local peer. UNet would send it on the quality of service (reliable,
            // unreliable and so on) that the channel was set up with.
            var frame = writer.ToArray();
            if (!isConnected)
            {
                Debug.LogError("NetworkConnection " + connectionId + " (" + address + ") is not connected: message dropped");
                return false;
            }
            if (localPeer != null)
            {
                var peer = localPeer;
                NetworkDispatcher.Post(() => peer.Receive(frame));
                return true;
            }
            try
            {
                lock (sendLock)
                {
                    stream.Write(frame, 0, frame.Length);
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                lastError = NetworkError.WrongConnection;
                Debug.LogError("NetworkConnection " + connectionId + " send failed: " + e.Message);
                return false;
            }
        }

        public void Disconnect()
        {
            if (closed)
            {
                return;
            }
            closed = true;
            isConnected = false;
            isReady = false;
            if (localPeer != null)
            {
                var peer = localPeer;
                NetworkDispatcher.Post(peer.Closed);
            }
            socket?.Close();
            if (serverSide)
            {
                NetworkServer.RemoveConnection(this);
            }
            else
            {
                ClientScene.ConnectionClosed(this);
            }
        }

        public override string ToString()
        {
            return "connectionId: " + connectionId + " address: " + address + " isReady: " + isReady;
        }

        internal void OpenLocal(NetworkConnection peer)
        {
            localPeer = peer;
            isConnected = true;
        }

        internal void OpenSocket(TcpClient client)
        {
            socket = client;
            socket.NoDelay = true;
            stream = client.GetStream();
            isConnected = true;
            new Thread(ReadLoop) { IsBackground = true, Name = "UNet connection " + connectionId }.Start();
        }

        private void ReadLoop()
        {
            try
            {
                var header = new byte[4];
                while (!closed)
                {
                    stream.ReadExactly(header, 0, 4);
                    var frame = new byte[4 + (header[0] | header[1] << 8)];
                    header.CopyTo(frame, 0);
                    stream.ReadExactly(frame, 4, frame.Length - 4);
                    NetworkDispatcher.Post(() => Receive(frame));
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is EndOfStreamException)
            {
            }
            if (!closed)
            {
                NetworkDispatcher.Post(Closed);
            }
        }

        // Main thread: the other end went away.
        private void Closed()
        {
            if (closed)
            {
                return;
            }
            Disconnect();
            InvokeEvent(MsgType.Disconnect);
        }

        // Main thread: a frame came in; its handler runs.
        private void Receive(byte[] frame)
        {
            if (closed)
            {
                return;
            }
            var reader = new NetworkReader(frame);
            reader.serverSide = serverSide;
            reader.ReadUInt16();
            var msgType = reader.ReadInt16();
            NetworkMessageDelegate handler;
            if (!handlers.TryGetValue(msgType, out handler))
            {
                // UNet's local client and server (a host's) drop a message that has no handler without a word.
                if (!isLocal)
                {
                    Debug.LogError("Unknown message ID " + msgType + " connId:" + connectionId);
                }
                return;
            }
            handler(new NetworkMessage { msgType = msgType, conn = this, reader = reader });
        }

        // Connect and Disconnect reach their handler, if one is registered.
        internal void InvokeEvent(short msgType)
        {
            NetworkMessageDelegate handler;
            if (handlers.TryGetValue(msgType, out handler))
            {
                var reader = new NetworkReader(new byte[0]);
                reader.serverSide = serverSide;
                handler(new NetworkMessage { msgType = msgType, conn = this, reader = reader });
            }
        }
    }
}
