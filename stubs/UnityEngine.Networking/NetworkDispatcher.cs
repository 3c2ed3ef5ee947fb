// Part of the UNet HLAPI stand-in, not a UNet API: the hidden GameObject whose Update runs, on the main
// thread in the player loop, what the connections' background threads received (messages, connects,
// disconnects), then sends the server's changed object state.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace UnityEngine.Networking
{
    internal sealed class NetworkDispatcher : MonoBehaviour
    {
        private static readonly ConcurrentQueue<Action> pending = new ConcurrentQueue<Action>();
        private static NetworkDispatcher instance;
        private static int mainThreadId = -1;

        // Called on the main thread: makes the dispatcher exist (again, after the engine was reset).
        internal static void Ensure()
        {
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
            if (instance == null)
            {
                var gameObject = new GameObject("UNetDispatcher");
                gameObject.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(gameObject);
                instance = gameObject.AddComponent<NetworkDispatcher>();
            }
        }

        // From any thread: runs action on the main thread in a coming Update.
        internal static void Post(Action action)
        {
            pending.Enqueue(action);
            if (Thread.CurrentThread.ManagedThreadId == mainThreadId)
            {
                Ensure();
            }
        }

        private void Update()
        {
            // What handlers post while this runs waits for the next frame, as a network would.
            for (var count = pending.Count; count > 0; count--)
            {
                Action action;
                if (!pending.TryDequeue(out action))
                {
                    break;
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            NetworkServer.SendChangedState();
        }
    }
}
