/*
 * Wraps the Wwise sound engine (AkSoundEngine) for the whole program. GlobalInitialization loads
 * the common and the product sound banks named in the product configuration. It then sets the
 * master and weather volume game parameters from that configuration, and only after that marks the
 * service ready and raises OnServiceReady. The other methods pass calls straight through to the
 * engine: posted events come back as PlayingAudioId handles that StopEvent takes, and states,
 * switches, game parameters and auxiliary sends use the names held by AudioID and AudioGroupID
 * values.
 */
using TellaDor.Configuration;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Audio
{
    /// <summary>
    /// Global access to the audio engine (Wwise): it loads the product's sound banks, sets the master and
    /// weather volumes of the product configuration, and posts events, states, switches and game parameters.
    /// </summary>
    public class GlobalAudioService : MonoBehaviour, IGlobalAudioService
    {
        [Inject] private IConfiguration configuration;

        private readonly string logTag = typeof(GlobalAudioService).Name;
        /// <summary>
        /// Name of the last bank LoadBank accepted. After GlobalInitialization it is the product
        /// bank, or the common bank when the product bank was skipped, and null when both were
        /// skipped.
        /// </summary>
        private string currentBank;
        /// <summary>
        /// Set when any bank is accepted and never cleared, so IsBankLoaded reports whether at
        /// least one bank went through LoadBank.
        /// </summary>
        private bool bankLoaded;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void GlobalInitialization()
        {
            LoadBank(configuration.ProductModel.CommonAudiobank);
            LoadBank(configuration.ProductModel.Audiobank);

            SetValue(AudioConstants.Parameters.MasterVolume, configuration.ProductModel.VolumeMaster);
            SetValue(AudioConstants.Parameters.WeatherVolume, configuration.ProductModel.WeatherVolume);

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        // The bank stays loaded for the whole run.
        private void LoadBank(string bank)
        {
            // An empty name or the name of AudioConstants.Bank.None skips the bank and leaves
            // currentBank and bankLoaded unchanged.
            if (string.IsNullOrEmpty(bank) || bank.Equals(AudioConstants.Bank.None.Name))
            {
                return;
            }
            uint bankId;
            AkSoundEngine.LoadBank(bank, out bankId);
            currentBank = bank;
            bankLoaded = true;
            Debug.Log($"{logTag} Sound bank loaded: {bank}");
        }

        public bool IsBankLoaded()
        {
            return bankLoaded;
        }

        public string CurrentAudioBank()
        {
            return currentBank;
        }

        public PlayingAudioId PlayEvent(AudioID audio, GameObject obj)
        {
            return PlayEvent(audio.Name, obj);
        }

        public PlayingAudioId PlayEvent(string audio, GameObject obj)
        {
            return new PlayingAudioId(audio, AkSoundEngine.PostEvent(audio, obj));
        }

        public PlayingAudioId PlayEventWithCallback(string audio, GameObject obj, AkCallbackManager.EventCallback callback)
        {
            // AK_EndOfEvent makes the engine call the callback when the posted event ends.
            return new PlayingAudioId(audio, AkSoundEngine.PostEvent(audio, obj, (uint)AkCallbackType.AK_EndOfEvent, callback, null));
        }

        public void StopEvent(PlayingAudioId audio)
        {
            AkSoundEngine.StopPlayingID(audio.PlayingId);
        }

        public void StopAll()
        {
            AkSoundEngine.StopAll();
        }

        public void SetState(AudioGroupID state)
        {
            AkSoundEngine.SetState(state.Group, state.Name);
        }

        public void SetSwitch(AudioGroupID state, GameObject go)
        {
            AkSoundEngine.SetSwitch(state.Group, state.Name, go);
        }

        public void SetSwitch(string switchGroup, string switchState, GameObject gameObject)
        {
            AkSoundEngine.SetSwitch(switchGroup, switchState, gameObject);
        }

        public void SetValue(AudioID variable, float value)
        {
            AkSoundEngine.SetRTPCValue(variable.Name, value);
        }

        public void SetValue(AudioID variable, float value, GameObject go)
        {
            AkSoundEngine.SetRTPCValue(variable.Name, value, go);
        }

        // The auxiliary send of a game object to one auxiliary bus (given by its id).
        public void SetAuxiliarySend(AudioGroupID auxiliary, float setValue, GameObject go)
        {
            // The Name is parsed as the numeric bus id, as the (uint, uint) constructor of
            // AudioGroupID stores it, so a non-numeric name throws a FormatException. The array
            // holds one send, hence the count of 1.
            AkAuxSendArray sends = new AkAuxSendArray();
            sends.Add(uint.Parse(auxiliary.Name), setValue);
            AkSoundEngine.SetGameObjectAuxSendValues(go, sends, 1);
        }
    }
}
