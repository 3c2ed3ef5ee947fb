/*
 * Declares the global audio facade (event playback, states, switches, parameter values and
 * auxiliary sends, using the Wwise AkCallbackManager callback type) and the scene service that
 * audio managers register with.
 */
using TellaDor.Services.Audio.Managers;
using UnityEngine;

namespace TellaDor.Services.Audio
{
    /// <summary>
    /// Global access to the audio engine.
    /// </summary>
    public interface IGlobalAudioService : IGlobalService
    {
        bool IsBankLoaded();
        string CurrentAudioBank();
        /// <summary>
        /// PlayEvent returns a PlayingAudioId handle, which is the type StopEvent takes to stop
        /// that playback.
        /// </summary>
        PlayingAudioId PlayEvent(AudioID audio, GameObject obj);
        PlayingAudioId PlayEvent(string audio, GameObject obj);
        PlayingAudioId PlayEventWithCallback(string audio, GameObject obj, AkCallbackManager.EventCallback callback);
        void StopEvent(PlayingAudioId audio);
        void StopAll();
        void SetState(AudioGroupID state);
        void SetSwitch(AudioGroupID state, GameObject go);
        void SetSwitch(string collisionMaterial, string go, GameObject gameObject);
        /// <summary>
        /// One overload takes no GameObject. The other also takes the object to set the value on.
        /// </summary>
        void SetValue(AudioID variable, float value);
        void SetValue(AudioID variable, float value, GameObject go);
        void SetAuxiliarySend(AudioGroupID auxiliary, float setValue, GameObject go);
    }

    /// <summary>
    /// Scene audio service where audio managers are registered.
    /// </summary>
    public interface ISceneAudioService : ISceneService
    {
        void RegisterManager(BaseAudioManager manager);
    }
}
