/*
 * Passenger container for the bus. Inject and then Init must run first. Init builds the sections
 * from the main vehicle's board places and the static common and handicapped graphs. Here a
 * transfer means unboarding onto the places of the receiving container. A stop request on an empty
 * section first spawns passengers, and the number who unboard is random.
 */
using TellaDor.Passengers.Models;
using TellaDor.Services.Passengers.Managers;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Passengers
{
    public class BusPassengers : BaseMonoPassengers, IBusPassengers, IPassengersServiceManager
    {
        VehicleDynamics.IVehicleService vehicleService;
        IBusTransformParent transformParent;

        [Inject]
        void Inject(IPassengerFactoryService factory, IBusTransformParent transformParent, VehicleDynamics.IVehicleService vehicleService)
        {
            Factory = factory;
            this.vehicleService = vehicleService;
            this.transformParent = transformParent;
        }

        public void Init()
        {
            var descriptor = vehicleService.MainVehicle. GetComponentInVehicle<PassengersDescriptor>();
            var commonGraph = vehicleService.StaticInfo.CommonGraph.graph;
            var handicappedGraph = vehicleService.StaticInfo.HandicappedGraph.graph;
            CreateSections(descriptor.boardPassengers, transformParent.Root, commonGraph, handicappedGraph);
        }

        protected override void TransferAction(IPassenger passenger)
        {
            Unboard(passenger);
        }

        /// <summary>
        /// Uses this bus's graph for the passenger's type but the place manager of the transfer
        /// target, so a TransferTo call must have set otherPassengers first.
        /// </summary>
        void Unboard(IPassenger passenger)
        {
            var baseGraph = GetGraphManager(passenger.Type);
            var basePlaceManager = otherPassengers.GetPlaceManager(passenger.Type);
            passenger.Unboard(baseGraph, basePlaceManager);
        }

        #region Request for stop

        public override void RequestStop(PassengerType type)
        {
            var section = sectionDictionary[type];
            // An empty section receives between 1 and its free place count of passengers before
            // the stop request. For example, 6 free places gives 1 to 6 passengers; integer Range
            // excludes its upper bound, hence the + 1.
            if (section.IsEmpty)
            {
                int freePlaceCount = section.CountFreePlaces();
                int count = UnityEngine.Random.Range(1, freePlaceCount + 1);
                for (int i = 0; i < count; ++i)
                {
                    CreatePassenger(type);
                }
            }
            base.RequestStop(type);
        }

        public override int CountToBeTransferred(PassengerType type)
        {
            var section = sectionDictionary[type];
            bool isStopRequested = section.IsStopRequested;
            int count = section.Count;

            // With no stop request or no passengers, nobody leaves. Otherwise 1 to Count
            // passengers leave, so 3 aboard gives 1, 2 or 3.
            if (!isStopRequested || count == 0)
            {
                return 0;
            }
            return UnityEngine.Random.Range(1, count + 1);
        }

        /// <summary>
        /// Seats each new passenger on a free place at once. It reserves the place, moves there and
        /// takes the place's pose. A standing passenger also grabs hold, and collisions are turned
        /// off.
        /// </summary>
        protected override IPassenger CreatePassenger(PassengerType type)
        {
            var p = base.CreatePassenger(type);
            var place = sectionDictionary[type].PlaceManager.GetFreePlace();
            p.ReservePlace(place);
            p.SetPositionAndRotation(place.Postion, place.Rotation);
            p.AnimationController.Set(place.Pose);
            if (place.Pose == Pose.Stand)
            {
                p.AnimationController.Grab();
            }
            p.DisableCollisions();
            return p;
        }
        #endregion

        public override void Receive(IPassenger p)
        {
            AddPassenger(sectionDictionary[p.Type], p);
        }

        #region IBusPassenger implementation

        /// <summary>
        /// The unboarding events are the base transfer events under bus names. Subscribing here
        /// subscribes to OnTransferStart.
        /// </summary>
        public event System.Action<PassengerType> OnUnboardingStart
        {
            add { OnTransferStart += value; }
            remove { OnTransferStart -= value; }
        }

        public event System.Action<PassengerType> OnUnboardingCompleted
        {
            add { OnTransferCompleted += value; }
            remove { OnTransferCompleted -= value; }
        }

        #endregion

        public void Finish()
        {
            Dispose();
        }
    }
}
