/*
 * Plays a start sound from a PlayMaker state and finishes the state from the sound's callback.
 * Leaving the state stops the sound.
 */
using HutongGames.PlayMaker;
using TellaDor.Services.Audio;
using UnityEngine;


public class IgnitionPlaySoundStateAction : WwiseAudioStateActionBase
{
    public FsmString startAudioId;
    public FsmString endAudioId;

    public FsmBool IsTheEngineWorking;
    public FsmBool WasTheEngineWorking;

    private PlayingAudioId _playing = null;

    public override void OnEnter()
    {
        // Entering while a sound is still referenced stops it and finishes at once instead of
        // playing again.
        if (_playing == null)
        {
            _playing = _globalAudioService.PlayEventWithCallback(startAudioId.Value, _model3D, HandlePlayEventCallback);
        }
        else
        {
            StopEvent(ref _playing);
            Finish();
        }
    }
    /// <summary>
    /// Any callback type finishes the state.
    /// </summary>
    private void HandlePlayEventCallback(System.Object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info)
    {
        Finish();
    }

    public override void OnExit()
    {
        StopEvent(ref _playing);       
    }    
}
