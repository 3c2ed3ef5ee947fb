/*
 * Scene service contract that hands out passengers by type, either as a prop descriptor or as a
 * live passenger. Each kind is returned through its own release or destroy call, and the contract
 * also offers passenger lists and a wheelchair object.
 */
using System.Collections.Generic;
using TellaDor.Services.Passengers;
using UnityEngine;
using Zenject;

namespace TellaDor.Services{
    public interface IPassengerFactoryService:ISceneService {

        PassengerDescriptor AcquirePropPassenger (PassengerType type);
        IPassenger AcquirePassenger(PassengerType type);
        void ReleasePassenger(IPassenger passenger);
        void DestroyPassenger(PassengerDescriptor passenger);

        List<string> GetPassengers();

        List<PassengerDescriptor> GetAllPassengers();
        
        GameObject GetWheelchair();


    }
}
