/*
 * Scene service contract exposing bus-system availability and network events for release-all,
 * bus-stop and upload requests by passenger type.
 */
using System;
using TellaDor.Services.Passengers;
namespace TellaDor.Services{

    public interface IPIPassengersService: ISceneService {
        event Action OnNetReleaseAllPassengersRequests;
        event Action<PassengerType> OnNetRequestBusStop;
        event Action<PassengerType> OnNetUploadRequested;

        bool BusSystemAvailable { get;}
        
    }
}
