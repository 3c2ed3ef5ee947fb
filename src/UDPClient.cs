/*
 * Sends and receives ASCII text over UDP. StartListener binds a UdpClient to the port and begins
 * an asynchronous receive. Its callback decodes each datagram, raises OnMessageReceived and rearms
 * itself, so messages arrive one at a time on a background thread rather than Unity's main thread.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using System.Net.NetworkInformation;

public class UDPClient
{
    private UdpClient client;
    private int listenerPort;

    public event Action<string> OnMessageReceived;

    public void StartListener(int port)
    {
        listenerPort = port;
        client = new UdpClient(port);
        client.BeginReceive(new AsyncCallback(Receive), null);
    }

    public void Close()
    {
        client.Close();
    }

    private void Receive(IAsyncResult ar)
    {
        // Ends the receive loop without rearming when the client or its socket is null.
        if (client?.Client == null)
        {
            return;
        }

        IPEndPoint listenerEndpoint = new IPEndPoint(IPAddress.Any, listenerPort);

        byte[] recievedMessage = client.EndReceive(ar, ref listenerEndpoint);

        string stringMsg = Encoding.ASCII.GetString(recievedMessage, 0, recievedMessage.Length);
        OnMessageReceived?.Invoke(stringMsg);

        client.BeginReceive(new AsyncCallback(Receive), null);
    }

    public void SendMessage(string message, string ip, int port)
    {
        // Each send opens and disposes its own socket, separate from the listener.
        using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
        {
            byte[] stringToBytes = Encoding.ASCII.GetBytes(message);

            IPEndPoint endpoint = new IPEndPoint(IPAddress.Parse(ip), port);
            socket.SendTo(stringToBytes, endpoint);
        }
    }
}
