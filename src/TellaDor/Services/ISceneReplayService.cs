using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Methods and events related with the replay
    /// </summary>
    public interface ISceneReplayService: ISceneService {
		event ReplayProgress OnReplayProgress;
		event System.Action OnReplayPause;
		event System.Action OnReplayPlay;
		event System.Action OnGraphicVehicleReplay;
        /// <summary>
        /// Returns an object with details about the session
        /// e.g: bus number, driver, exercise, etc
        /// </summary>
        SessionInfo CurrentReplayHeader { get; }
        /// <summary>
        /// Gets the current index of the cached replay file.
        /// </summary>
        /// <value>The current replay index.</value>
        int CurrentReplayIndex { get; }

        /// <summary>
        /// Gets the length of the replay file as index, where 0 is the start and (LastReplayIndex -1) the end.
        /// </summary>
        /// <value>The last replay index.</value>
        int LastReplayIndex { get; }


        /// <summary>
        /// Gets the replay index from the given time.
        /// </summary>
        /// <returns>The index.</returns>
        /// <param name="time">Time.</param>
        int TimeToIndex(float time);

        /// <summary>
        /// Gets a value indicating whether this <see cref="T:TellaDor.Services.SceneReplayService"/> is playing.
        /// </summary>
        /// <value><c>true</c> if is playing; otherwise, <c>false</c>.</value>
        bool IsPlaying { get; }
        /// <summary>
        /// Gets the replay Step between samples.
        /// </summary>
        /// <value>The replay step.</value>
        float ReplayStep { get; }
        /// <summary>
        /// Gets the current replay time.
        /// </summary>
        /// <value>The current replay time.</value>
        float CurrentReplayTime { get; }

        /// <summary>
        /// Gets the length of the replay file as seconds.
        /// </summary>
        /// <value>The last replay time.</value>
        float LastReplayTime { get; }

        /// <summary>
        /// Gets the slider value of the GUI related with the current replay index.
        /// </summary>
        /// <returns>The real time current position slider.</returns>
        /// <param name="normalizedTime">Normalized time.</param>
        float GetRealTimeCurrentPositionSlider(float normalizedTime);

        /// <summary>
        /// Start replay from the specified index.
        /// </summary>
        /// <param name="index">Start index.</param>
        void StartReplay(int index);

        /// <summary>
        /// Start replay from the normalized time.
        /// </summary>
        /// <param name="normalizedTime">Normalized time.</param>
        void StartReplay(float normalizedTime);

        /// <summary>
        /// Pauses the replay.
        /// </summary>
        void PauseReplay();

        /// <summary>
        /// Stops the replay.
        /// </summary>
        void StopReplay();

        /// <summary>
        /// Despite its name, GoToIndex takes a normalized time, so keep the argument within 0 to 1.
        /// StartReplay splits the same way: StartReplay(0) picks the int index overload and
        /// StartReplay(0f) picks the normalized-time one, so the type of the literal matters.
        /// </summary>
        void GoToIndex( float timeNormalized);


        /// <summary>
        /// Builds the cache file.
        /// </summary>
        System.Collections.IEnumerator CacheReplayFile();

		/// <summary>
		/// Settable list. Assigning it replaces the whole collection, not individual vehicles.
		/// </summary>
		List<GameObject> GraphicVehicles { get; set; }

        GameObject GetReplayObjectById(int id);
        
        /// <summary>
        /// CurrentReplayIndex runs from 0 to LastReplayIndex - 1. For example, with a
        /// LastReplayIndex of 500 the final sample is 499.
        /// </summary>
        float GetPercentageFromCurrentIndex();
        
        /// <summary>
        /// Finds the replay object of type type.
        /// </summary>
        /// <returns>The replay object of type.</returns>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        T FindReplayObjectOfType <T>() where T: UnityEngine.Object;
    }

}
