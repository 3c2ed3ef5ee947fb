using Crosstales.RTVoice.Model;
using System;
using UnityEngine;
namespace TellaDor.Services.Locutions
{
    /// <summary>
    /// Manages TellaDor locutions
    /// All the secuences of locutions are defined in asset database and accessed with respective locution IDs
    ///  and declared in the SC_locutions static field and lookup dictionary
    /// </summary>
    public interface IGlobalLocutionService : IGlobalService
    {
        ///Events
        event Action OnSpeakStarted;
        event Action OnSpeakCompleted;
        ///Speak methods can also be called with this lookup Ids exposing the SC_Locutions API
        void LoadLocution(string locutionId);
        /// <summary>
        /// Takes either a lookup id or a Locution object, like the Speak overloads.
        /// </summary>
        void LoadLocution(Locution locution);

        //Public accessors
        /// <summary>
        /// Currently loaded voice
        /// </summary>
        Voice LoadedVoice { get; }

        /// <summary>
        /// Polling counterpart to OnSpeakStarted and OnSpeakCompleted.
        /// </summary>
        bool IsSpeaking { get; }

        /// <summary>
        /// Clears locutions in queue to speak
        /// </summary>
        void ClearLocutions();

        /// <summary>
        /// Plays the secuence of locutions with accessor id
        /// </summary>
        /// <param name="locutionId"></param>
        void Speak(string locutionId);

        /// <summary>
        /// Plays the secuence of locutions
        /// </summary>
        /// <param name="locution"></param>
        void Speak(Locution locution);

        /// <summary>
        /// Stops spekaing locutions
        /// </summary>
        void Stop();

        /// <summary>
        /// Set vocalization language
        /// </summary>
        /// <param name="languague"></param>
        void SetLanguague(string languague);

        void SetLocutionRate(float locutionRate);
    }
}
