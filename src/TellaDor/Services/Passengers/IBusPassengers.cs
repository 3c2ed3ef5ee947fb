using TellaDor.Services.Interop;
using System;
using UnityEngine;
using Bus;

namespace TellaDor.Services.Passengers
{
    /// <summary>
    /// Implicit values give Man 0 and Woman 1, so default(GenderType) is Man.
    /// </summary>
    public enum GenderType { Man, Woman }

    /// <summary>
    /// Main BusPassengers representation, used for logic to react the internals actions. Internally use buslogicalaccess.
    /// </summary>
    public interface IBusPassengers : IPassengersWithHandicapped
    {
        /// <summary>
        /// A plain member, not IDisposable, so a using block will not call it.
        /// </summary>
        void Dispose();

        /// <summary>
        /// If a passenger is unboarding.
        /// </summary>
        event Action<PassengerType> OnUnboardingStart;
        /// <summary>
        /// If a passenger finishes unboarding.
        /// </summary>
        event Action<PassengerType> OnUnboardingCompleted;
    }
}
