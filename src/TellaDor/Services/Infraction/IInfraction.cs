/*
 * Declares an infraction with its id and category, an event count, an infringing check, Init, and
 * an event that passes the infraction itself.
 */
using System;
using TellaDor.Services.DrivingReplay;
using TellaDor.Vehicle;
using UnityEngine;

namespace TellaDor.Services.Infraction
{
    public interface IInfraction
    {
        InfractionId infractionId { get; }
        Category Category { get; }
        int EventCount { get; }
        bool IsInfringing();
        event Action<IInfraction> OnInfraction;
        void Init();
    }
}
