using System;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using Zenject;

/// <summary>
/// Input proxy of the instructor's passenger actions: the common or handicapped passengers in the bus ask to get off
/// at the next stop, those waiting at it ask to get on, or every request is released.
/// </summary>
public class PassengersInput : BasicPIInputProxy {
    [InjectOptional]
    private IPassengersService passengersService;

    private Action stopRequestedByCommon;
    private Action stopRequestedByHandicapped;
    private Action uploadRequestedByCommon;
    private Action uploadRequestedByHandicapped;
    private Action releasePassengersRequests;

    protected override void Init() {
        stopRequestedByCommon = delegate { passengersService.RequestBusStop(PassengerType.Common); };
        stopRequestedByHandicapped = delegate { passengersService.RequestBusStop(PassengerType.Handicapped); };
        uploadRequestedByCommon = delegate { passengersService.UploadRequested(PassengerType.Common); };
        uploadRequestedByHandicapped = delegate { passengersService.UploadRequested(PassengerType.Handicapped); };
        releasePassengersRequests = delegate { passengersService.ReleaseAllPassengersRequests(); };
    }

    protected override bool IsReady() {
        return ObjectUtil.IsNotNull(passengersService) && passengersService.IsServiceReady;
    }

    protected override void Tick() {
        CheckInputAndDo(RewiredActions.Passenger_StopRequestedByCommon, stopRequestedByCommon);
        CheckInputAndDo(RewiredActions.Passenger_StopRequestedByHandicapped, stopRequestedByHandicapped);
        CheckInputAndDo(RewiredActions.Passenger_UploadRequestedByCommon, uploadRequestedByCommon);
        CheckInputAndDo(RewiredActions.Passenger_UploadRequestedByHandicapped, uploadRequestedByHandicapped);
        CheckInputAndDo(RewiredActions.Passenger_ReleasePassengersRequests, releasePassengersRequests);
    }
}
