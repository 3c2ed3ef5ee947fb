using System.Collections.Generic;
using TellaDor.Passengers.Models;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Passengers.Managers
{
    /// <summary>
    /// The passengers waiting at the bus stops. When the bus comes near a stop, static passengers wait on its boarding
    /// places. The next stop's places make this group's sections: a stop request of a kind of passenger puts dynamic
    /// passengers of that kind on free boarding places (in place of the static ones there), who board the bus when
    /// they are transferred to it; the passengers who get off the bus walk to the stop's unboarding places and go.
    /// </summary>
    public class BusStopPassengersManager : BaseMonoPassengers, IBusStopPassengersManager
    {
        private const string LogTag = "[BusStopPassengersManager]";

        private readonly List<BusStopPassengersDescriptor> peopledBusStops = new List<BusStopPassengersDescriptor>();
        private IPassengerFactoryService factory;
        private BusStopPassengersDescriptor busStopSelected;
        private PassengersSection unboardSection;

        [Inject]
        private void Inject(IPassengerFactoryService factory)
        {
            Factory = factory;
            this.factory = factory;
        }

        public void Init(BusStopPassengersDescriptor[] busStops)
        {
            CreateSections(new PlaceDescriptor[0], transform);
        }

        public void Near(BusStopPassengersDescriptor busStop)
        {
            if (peopledBusStops.Contains(busStop))
            {
                return;
            }

            peopledBusStops.Add(busStop);
            foreach (PlaceDescriptor place in busStop.boardPassengers)
            {
                PassengerDescriptor passenger = factory.AcquirePropPassenger(place.Type);
                if (ObjectUtil.IsNotNull(passenger))
                {
                    passenger.transform.SetParent(place.transform, false);
                }
            }
        }

        public void SelectBusStop(BusStopPassengersDescriptor busStop)
        {
            DestroySections();
            busStopSelected = busStop;
            CreateSections(busStop.boardPassengers, busStop.transform);
            unboardSection = PassengersSection.Create("Unboard Section", busStop.transform, busStop.unboardPassengers, null);
        }

        public void ForgetBusStop()
        {
            DestroySections();
            busStopSelected = null;
            CreateSections(new PlaceDescriptor[0], transform);
        }

        public override void RequestStop(PassengerType type)
        {
            if (ObjectUtil.IsNull(busStopSelected))
            {
                Debug.LogWarning(LogTag + " No bus stop selected: the " + type + " passengers have nowhere to wait");
                return;
            }

            PassengersSection section = sectionDictionary[type];
            if (section.IsEmpty)
            {
                int count = Random.Range(1, section.CountFreePlaces() + 1);
                for (int i = 0; i < count; ++i)
                {
                    CreatePassenger(type);
                }
            }
            base.RequestStop(type);
        }

        protected override IPassenger CreatePassenger(PassengerType type)
        {
            IPassenger passenger = base.CreatePassenger(type);
            Place place = sectionDictionary[type].PlaceManager.GetFreePlace();
            if (place.transform.childCount > 0)
            {
                factory.DestroyPassenger(place.transform.GetChild(0).GetComponentInChildren<PassengerDescriptor>());
            }
            passenger.ReservePlace(place);
            passenger.SetPositionAndRotation(place.Postion, place.Rotation);
            passenger.AnimationController.Set(place.Pose);
            return passenger;
        }

        // The passengers who got off the bus leave the stop.
        public override PlaceManager GetPlaceManager(PassengerType type)
        {
            return unboardSection.PlaceManager;
        }

        public override void Receive(IPassenger p)
        {
            p.ReleasePlace();
            factory.ReleasePassenger(p);
        }

        // A waiting passenger walks from the stop to a free place of the bus.
        protected override void TransferAction(IPassenger passenger)
        {
            passenger.Unboard(GetGraphManager(passenger.Type), otherPassengers.GetPlaceManager(passenger.Type));
        }

        private void DestroySections()
        {
            Dispose();
            allSections.ForEach(section => Destroy(section.gameObject));
            if (ObjectUtil.IsNotNull(unboardSection))
            {
                Destroy(unboardSection.gameObject);
            }
        }
    }
}
