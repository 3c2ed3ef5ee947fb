// Stand-in for AkSoundEngine (Wwise, Audiokinetic): a sound engine that plays nothing. Each call is logged
// with UnityEngine.Debug.Log; PostEvent returns a new playing id, and since no sound plays, the event ends at
// once: an AK_EndOfEvent callback asked for is queued and delivered by AkCallbackManager on the next frame.
// LoadBank loads a bank by name (there is no bank file to read): it answers its id, the same for the same name;
// the auxiliary sends of a game object (AkAuxSendArray: aux bus ids and levels) are logged.
using System.Collections.Generic;
using UnityEngine;

public enum AKRESULT
{
    AK_Success = 1
}

public class AkAuxSendArray
{
    internal readonly List<KeyValuePair<uint, float>> sends = new List<KeyValuePair<uint, float>>();

    public void Add(uint in_AuxBusID, float in_fValue)
    {
        sends.Add(new KeyValuePair<uint, float>(in_AuxBusID, in_fValue));
    }
}

public static class AkSoundEngine
{
    private static uint lastPlayingId;
    private static readonly HashSet<uint> playing = new HashSet<uint>();
    private static readonly List<string> banks = new List<string>();

    public static AKRESULT LoadBank(string in_pszString, out uint out_bankID)
    {
        if (!banks.Contains(in_pszString))
        {
            banks.Add(in_pszString);
        }
        out_bankID = (uint)banks.IndexOf(in_pszString) + 1;
        Debug.Log("Wwise: LoadBank " + in_pszString + " (bank id " + out_bankID + ")");
        return AKRESULT.AK_Success;
    }

    public static AKRESULT SetGameObjectAuxSendValues(GameObject in_gameObjectID, AkAuxSendArray in_aAuxSendValues, uint in_uNumSendValues)
    {
        for (var i = 0; i < in_uNumSendValues && i < in_aAuxSendValues.sends.Count; i++)
        {
            Debug.Log("Wwise: SetGameObjectAuxSendValues aux bus " + in_aAuxSendValues.sends[i].Key + " = " + in_aAuxSendValues.sends[i].Value + " on " + Name(in_gameObjectID));
        }
        return AKRESULT.AK_Success;
    }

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
