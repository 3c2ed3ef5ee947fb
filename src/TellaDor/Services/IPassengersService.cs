/*
 * Scene service contract for passenger stop requests and the boarding flow. Callers request stops
 * or uploads by passenger type and query pending requests per type or overall. Boarding and
 * unboarding are followed through start and completed events, with flow start and finish events,
 * the selected bus stop and a full reset.
 */
using System;
using TellaDor.Services.Passengers;
using UnityEngine;
using Random = UnityEngine.Random;
using Zenject;

namespace TellaDor.Services{
    public interface IPassengersService:ISceneService {


        /// <summary>
        /// force defaults to false, so a call without arguments makes the non-forced release.
        /// </summary>
        void ReleaseAllPassengersRequests( bool force = false );

        void RequestBusStop( PassengerType passengerType );
        

        void UploadRequested(PassengerType passengerType);

        event Action OnReleaseAllPassengersRequests;
        
        event Action<PassengerType> OnUnboardPassengersRequest;

        event Action<PassengerType> OnBoardPassengersRequest;

        event Action<PassengerType> OnReleaseUnboardPassengersRequest;

        event Action OnStartFlow;
        event Action OnFinishFlow;

        bool IsStopRequested( PassengerType type );
        bool IsUploadStopRequested( PassengerType type );
        bool AnyRequest();
        event Action<PassengerType> OnBoardingStart;
		event Action<PassengerType> OnBoardingCompleted;
        event Action<PassengerType> OnUnboardingStart;
		event Action<PassengerType> OnUnboardingCompleted;

		/// <returns>The selected bus stop.</returns>
		BusStopPassengersDescriptor GetSelectedBusStop();

        void ResetAll ();
    }
}
