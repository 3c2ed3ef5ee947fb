using System.Collections.Generic;
using System;

using TellaDor.Services;
using Zenject;

namespace TellaDor.Services
{

    /// <summary>
    /// Global coroutine runner built on MovementEffects segments. Every start, wait and stop call
    /// takes an owner object. To stop one coroutine, pass the same owner and coroutine pair used to
    /// start it. StopAllCoroutines acts on everything registered under one owner, so objects that
    /// share an owner reference can stop each other's coroutines.
    /// </summary>
    public interface ICoroutineService : IGlobalService
    {
        /// <summary>
        /// Call an action delayed. The action is executed with the "Update" update timer.
        /// </summary>
        /// <param name="delay">delay.</param>
        /// <param name="action">the action.</param>
        void CallDelayed(float delay, Action action);

        /// <summary>
        /// Starts the coroutine with the Update timers.
        /// If the coroutine takes a long time and the ExerciseManager is being destroyed, the object will be destroyed before the coroutine ends its execution
        /// </summary>
        /// <returns>The coroutine.</returns>
        /// <param name="obj">Object that hold the Coroutine, it usually is the Owner of the call.</param>
        /// <param name="coroutine">The Coroutine to execute.</param>
        IEnumerator<float> StartCoroutine(object obj, IEnumerator<float> coroutine);


        /// <summary>
        /// Starts the coroutine with the specified timer
        /// </summary>
        /// <returns>The coroutine.</returns>
        /// <param name="obj">Object that hold the Coroutine, it usually is the Owner of the call.</param>
        /// <param name="coroutine">The Coroutine to execute.</param>
        /// <param name="segment">The Timer that will be used.</param>
        IEnumerator<float> StartCoroutine(object obj, IEnumerator<float> coroutine, MovementEffects.Segment segment);

        /// <summary>
        /// Waits for coroutine to finish, then return.
        /// </summary>
        /// <param name="obj">Object that hold the Coroutine, it usually is the Owner of the call.</param>
        /// <param name="coroutine">Coroutine.</param>
        float WaitUntilDone(object obj, IEnumerator<float> coroutine);

        /// <summary>
        /// Stops the corresponding  coroutine
        /// </summary>
        /// <param name="obj">Object that hold the Coroutine, it usually is the Owner of the call.</param>
        /// <param name="coroutine">Coroutine.</param>
        void StopCoroutine(object obj, IEnumerator<float> coroutine);

        /// <summary>
        /// Stops all executing coroutines
        /// </summary>
        /// <param name="obj">Object that hold the Coroutine, it usually is the Owner of the call.</param>
        /// <remarks>This method can be dangerous, as you can stop other objects coroutines using the the Owner reference</remarks>
        void StopAllCoroutines(object obj);



    }
}
