// Stand-in for Wwise's callback types (Audiokinetic): AkCallbackType, AkCallbackInfo, AkEventCallbackInfo and
// AkCallbackManager, which keeps the callbacks that the stand-in sound engine queued and delivers them in
// PostCallbacks. As Wwise's own initializer object does, a hidden "WwiseGlobal" object calls PostCallbacks
// each frame (LateUpdate) while callbacks wait.
using System.Collections.Generic;
using UnityEngine;

public enum AkCallbackType
{
    AK_EndOfEvent = 0x0001
}

public class AkCallbackInfo
{
}

public class AkEventCallbackInfo : AkCallbackInfo
{
    public uint playingID;
}

public static class AkCallbackManager
{
    public delegate void EventCallback(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info);

    private sealed class Pending
    {
        internal EventCallback Callback;
        internal object Cookie;
        internal AkCallbackType Type;
        internal AkCallbackInfo Info;
    }

    private static readonly List<Pending> pending = new List<Pending>();
    private static GameObject pump;

    internal static void Queue(EventCallback callback, object cookie, AkCallbackType type, AkCallbackInfo info)
    {
        pending.Add(new Pending { Callback = callback, Cookie = cookie, Type = type, Info = info });
        if (pump == null)
        {
            pump = new GameObject("WwiseGlobal");
            pump.AddComponent<AkCallbackPump>();
            Object.DontDestroyOnLoad(pump);
        }
    }

    public static void PostCallbacks()
    {
        var due = pending.ToArray();
        pending.Clear();
        foreach (var callback in due)
        {
            callback.Callback(callback.Cookie, callback.Type, callback.Info);
        }
    }
}

internal class AkCallbackPump : MonoBehaviour
{
    private void LateUpdate()
    {
        AkCallbackManager.PostCallbacks();
    }
}
