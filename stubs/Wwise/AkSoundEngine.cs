// Stand-in for AkSoundEngine (Wwise, Audiokinetic): a sound engine that plays nothing. Each call is logged
// with UnityEngine.Debug.Log; PostEvent returns a new playing id, and since no sound plays, the event ends at
// once: an AK_EndOfEvent callback asked for is queued and delivered by AkCallbackManager on the next frame.
using System.Collections.Generic;
using UnityEngine;

public static class AkSoundEngine
{
    private static uint lastPlayingId;
    private static readonly HashSet<uint> playing = new HashSet<uint>();

    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID)
    {
        return PostEvent(in_pszEventName, in_gameObjectID, 0, null, null);
    }

    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID, uint in_uFlags, AkCallbackManager.EventCallback in_pfnCallback, object in_pCookie)
    {
        var playingId = ++lastPlayingId;
        playing.Add(playingId);
        Debug.Log("Wwise: PostEvent " + in_pszEventName + " on " + Name(in_gameObjectID) + " (playing id " + playingId + ")");
        if (in_pfnCallback != null && (in_uFlags & (uint)AkCallbackType.AK_EndOfEvent) != 0)
        {
            AkCallbackManager.Queue(in_pfnCallback, in_pCookie, AkCallbackType.AK_EndOfEvent, new AkEventCallbackInfo { playingID = playingId });
        }
        return playingId;
    }

    public static void StopPlayingID(uint in_playingID)
    {
        var wasPlaying = playing.Remove(in_playingID);
        Debug.Log("Wwise: StopPlayingID " + in_playingID + (wasPlaying ? string.Empty : " (not playing)"));
    }

    public static void StopAll()
    {
        playing.Clear();
        Debug.Log("Wwise: StopAll");
    }

    public static void SetState(string in_pszStateGroup, string in_pszState)
    {
        Debug.Log("Wwise: SetState " + in_pszStateGroup + " = " + in_pszState);
    }

    public static void SetSwitch(string in_pszSwitchGroup, string in_pszSwitchState, GameObject in_gameObjectID)
    {
        Debug.Log("Wwise: SetSwitch " + in_pszSwitchGroup + " = " + in_pszSwitchState + " on " + Name(in_gameObjectID));
    }

    public static void SetRTPCValue(string in_pszRtpcName, float in_value)
    {
        Debug.Log("Wwise: SetRTPCValue " + in_pszRtpcName + " = " + in_value);
    }

    public static void SetRTPCValue(string in_pszRtpcName, float in_value, GameObject in_gameObjectID)
    {
        Debug.Log("Wwise: SetRTPCValue " + in_pszRtpcName + " = " + in_value + " on " + Name(in_gameObjectID));
    }

    private static string Name(GameObject gameObject)
    {
        return gameObject == null ? "(global)" : gameObject.name;
    }
}
