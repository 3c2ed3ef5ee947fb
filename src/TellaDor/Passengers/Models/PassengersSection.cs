using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.Passengers;
using UnityEngine;

namespace TellaDor.Passengers.Models
{
    /// <summary>
    /// A section of passengers of one kind (the common or the handicapped section of a bus): its places, its walking
    /// graph, the passengers in it, the stop request of its passengers, and the transfer of some of them to another
    /// group (each walks to its new place; the transfer completes when the last one arrives).
    /// </summary>
    public class PassengersSection : MonoBehaviour, IEnumerable<IPassenger>
    {
        private readonly List<IPassenger> passengers = new List<IPassenger>();
        private readonly List<IPassenger> transfering = new List<IPassenger>();
        private IPassengers transferTarget;

        public event Action OnTransferStart;
        public event Action OnTransferCompleted;

        public PlaceManager PlaceManager { get; private set; }

        public PathFinding.GraphManager GraphManager { get; private set; }

        public bool IsStopRequested { get; private set; }

        public int Count
        {
            get { return passengers.Count; }
        }

        public bool IsEmpty
        {
            get { return passengers.Count == 0; }
        }

        public IPassenger this[int index]
        {
            get { return passengers[index]; }
        }

        public int TransferingCount
        {
            get { return transfering.Count; }
        }

        /// <summary>
        /// This is also true when no transfer has ever started.
        /// </summary>
        public bool AllTransfered
        {
            get { return transfering.Count == 0; }
        }

        /// <summary>
        /// Creates the section under parent, with a place on each of the place descriptors.
        /// </summary>
        public static PassengersSection Create(string name, Transform parent, IEnumerable<PlaceDescriptor> places, PathFinding.Graph graph)
        {
            GameObject sectionObject = new GameObject(name);
            sectionObject.transform.SetParent(parent, false);

            PassengersSection section = sectionObject.AddComponent<PassengersSection>();
            section.PlaceManager = sectionObject.AddComponent<PlaceManager>();
            // The graph manager gets the parent, not the section's own object.
            section.GraphManager = new PathFinding.GraphManager(graph, parent);

            foreach (PlaceDescriptor descriptor in places)
            {
                // A Place already on the descriptor is reused, but its pose, type and hand-up
                // animation are always overwritten from the descriptor.
                Place place = descriptor.GetComponent<Place>();
                if (place == null)
                {
                    place = descriptor.gameObject.AddComponent<Place>();
                }
                place.Pose = descriptor.pose;
                place.Type = descriptor.Type;
                place.HandUpAnimation = descriptor.HandUpAnimation;
                section.PlaceManager.Add(place);
            }

            return section;
        }

        public void Add(IPassenger passenger)
        {
            // Adding a passenger twice keeps a single entry.
            if (!passengers.Contains(passenger))
            {
                passengers.Add(passenger);
            }
        }

        public void Remove(IPassenger passenger)
        {
            passengers.Remove(passenger);
            // A passenger removed during a transfer stops listening for its arrival, so the target
            // does not receive it through this section.
            if (transfering.Remove(passenger))
            {
                passenger.OnPlaceReached -= OnPassengerTransfered;
            }
        }

        public void RequestStop()
        {
            IsStopRequested = true;
        }

        public void ClearRequest()
        {
            IsStopRequested = false;
        }

        public int CountFreePlaces()
        {
            return PlaceManager.CountFreePlaces();
        }

        /// <summary>
        /// Sends the last count passengers of the section to target: each leaves the section, transferAction moves it
        /// (walks it to its new place) and target receives it when it arrives.
        /// </summary>
        public void Transfer(int count, IPassengers target, Action<IPassenger> transferAction)
        {
            // The count is clamped to the section's size. A zero or negative count, or an empty
            // section, does nothing and fires no event.
            count = Mathf.Min(count, passengers.Count);
            if (count <= 0)
            {
                return;
            }

            // There is a single target per section: a transfer started before the last one
            // completes sends that transfer's remaining arrivals to this new target too.
            transferTarget = target;
            // These are the last count passengers, in list order: with 5 passengers and count 2,
            // those at indexes 3 and 4.
            List<IPassenger> leaving = passengers.Skip(passengers.Count - count).ToList();

            // OnTransferStart fires while the leaving passengers are still counted in the section.
            OnTransferStart?.Invoke();

            // Every passenger leaves and subscribes before any of them is moved. An arrival raised
            // inside transferAction then finds it in the transfering list, and the first arrival
            // cannot complete the transfer early.
            foreach (IPassenger passenger in leaving)
            {
                passengers.Remove(passenger);
                transfering.Add(passenger);
                passenger.OnPlaceReached += OnPassengerTransfered;
            }

            foreach (IPassenger passenger in leaving)
            {
                transferAction(passenger);
            }
        }

        public void ForceCompleteTransfer()
        {
            // This iterates a copy, because ForceArrive can raise OnPlaceReached, which removes
            // the passenger from transfering.
            foreach (IPassenger passenger in transfering.ToList())
            {
                passenger.ForceArrive();
            }
        }

        private void OnPassengerTransfered(IPassenger passenger)
        {
            // The handler unsubscribes first. A passenger no longer transferring, such as one
            // removed, is ignored.
            passenger.OnPlaceReached -= OnPassengerTransfered;
            if (!transfering.Remove(passenger))
            {
                return;
            }

            transferTarget?.Receive(passenger);

            // On the last arrival the stop request is cleared before OnTransferCompleted fires.
            if (transfering.Count == 0)
            {
                ClearRequest();
                OnTransferCompleted?.Invoke();
            }
        }

        public IEnumerator<IPassenger> GetEnumerator()
        {
            return passengers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void OnDestroy()
        {
            // Passengers still walking stop calling back into the destroyed section.
            foreach (IPassenger passenger in transfering)
            {
                passenger.OnPlaceReached -= OnPassengerTransfered;
            }

            transfering.Clear();
            passengers.Clear();
        }
    }
}
