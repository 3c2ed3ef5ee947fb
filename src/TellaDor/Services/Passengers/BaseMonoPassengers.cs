/*
 * Base for passenger containers that split passengers into a common section and a handicapped
 * section. CreateSections must run before anything else. It builds both sections from place
 * descriptors grouped by type, maps each type to its section, and forwards each section's transfer
 * start and completion events tagged with the passenger type. Passengers are taken from and
 * returned to the factory. Transfers move passengers to another IPassengers and hand each one to
 * the subclass's TransferAction. Dispose unhooks the section events and releases every remaining
 * passenger.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
using TellaDor.Passengers.Models;
using Zenject;

namespace TellaDor.Services.Passengers
{
    public abstract class BaseMonoPassengers : MonoBehaviour, IPassengersWithHandicapped
    {
        /// <summary>
        /// The getter is private, so only this class reads the factory. Subclasses must set it
        /// before any passenger is created or released.
        /// </summary>
        protected IPassengerFactoryService Factory { private get; set; }

        protected PassengersSection commonSection, handicappedSection;
        protected Dictionary<PassengerType, PassengersSection> sectionDictionary;
        protected List<PassengersSection> allSections;
        /// <summary>
        /// Target of the most recent TransferTo call, kept so subclasses can reach it from
        /// TransferAction.
        /// </summary>
        protected IPassengers otherPassengers;

        #region events
        public event System.Action<IPassenger> OnAddPassenger;
        public event System.Action<PassengerType> OnTransferStart;
        public event System.Action<PassengerType> OnTransferCompleted;
        #endregion

        protected void CreateSections(IEnumerable<PlaceDescriptor> places, Transform parent, PathFinding.Graph common = null, PathFinding.Graph handicapped = null)
        {
            // The lookup returns an empty sequence for a type with no places, so a section is
            // still created for both types.
            var sectionsByType = places.ToLookup(p => p.Type);

            this.commonSection = PassengersSection.Create("Common Section", parent, sectionsByType[PassengerType.Common], common);
            this.handicappedSection = PassengersSection.Create("Handicapped Section", parent, sectionsByType[PassengerType.Handicapped], handicapped);

            sectionDictionary = new Dictionary<PassengerType, PassengersSection> {
                { PassengerType.Common, commonSection },
                { PassengerType.Handicapped, handicappedSection }
            };

            allSections = new List<PassengersSection>() { commonSection, handicappedSection };

            this.commonSection.OnTransferStart += HandleCommonTransferStart;
            this.commonSection.OnTransferCompleted += HandleCommonTransferCompleted;

            this.handicappedSection.OnTransferStart += HandleHandicappedTransferStart;
            this.handicappedSection.OnTransferCompleted += HandleHandicappedTransferCompleted;
        }

        /// <summary>
        /// Takes a passenger from the factory, adds it to the section for its type and raises
        /// OnAddPassenger.
        /// </summary>
        protected virtual IPassenger CreatePassenger(PassengerType type)
        {
            IPassenger p = RawCreatePassenger(type);
            AddPassenger(sectionDictionary[type], p);
            return p;
        }

        protected IPassenger RawCreatePassenger(PassengerType type)
        {
            return Factory.AcquirePassenger(type);
        }

        protected void AddPassenger(PassengersSection section, IPassenger p)
        {
            section.Add(p);
            OnAddPassenger?.Invoke(p);
        }

        /// <summary>
        /// Releases the last count passengers of the given type. Unlike Release(section), it leaves
        /// the section's stop request as it is.
        /// </summary>
        public void Release(PassengerType type, int count)
        {
            Release(sectionDictionary[type], count);
        }

        protected void Release(PassengersSection section)
        {
            section.ClearRequest();
            Release(section, section.Count);
        }

        protected void Release(PassengersSection section, int count)
        {
            // Removes the last count passengers, starting from the highest index. i stays fixed at
            // Count minus count while j walks down. With Count 5 and count 2, indexes 4 and 3 are
            // removed. With count 0, i is 5 and j is 4, so nothing is removed.
            for (int i = section.Count - count, j = section.Count - 1; i <= j; --j)
            {
                var p = section[j];
                DestroyPassenger(section, p);
            }
        }

        protected void DestroyPassenger(PassengersSection section, IPassenger p)
        {
            // Frees the passenger's place, removes it from the section, and hands it back to the
            // factory.
            p.ReleasePlace();
            section.Remove(p);
            Factory.ReleasePassenger(p);
        }

        /// <summary>
        /// Base rule: once a stop is requested, every passenger in the section is to be
        /// transferred; otherwise none are.
        /// </summary>
        public virtual int CountToBeTransferred(PassengerType type)
        {
            var section = sectionDictionary[type];
            if (section.IsStopRequested)
            {
                return section.Count;
            }
            return 0;
        }

        public void TransferTo(IPassengers otherPassengers)
        {
            // Transfers only common passengers; the handicapped ones stay put.
            TransferTo(otherPassengers, commonSection.Count);
        }

        public void TransferTo(IPassengers otherPassengers, int count)
        {
            this.otherPassengers = otherPassengers;
            commonSection.Transfer(count, this.otherPassengers, TransferAction);
        }

        public void TransferTo(IPassengers otherPassengers, int commonCount, int handicappedCount)
        {
            this.otherPassengers = otherPassengers;
            commonSection.Transfer(commonCount, this.otherPassengers, TransferAction);
            handicappedSection.Transfer(handicappedCount, this.otherPassengers, TransferAction);
        }

        public void TransferTo(IPassengers otherPassengers, PassengerType type, int count)
        {
            this.otherPassengers = otherPassengers;
            sectionDictionary[type].Transfer(count, this.otherPassengers, TransferAction);
        }

        /// <summary>
        /// Forces each section to finish its transfer. It then releases all passengers left in the
        /// section and clears its stop request.
        /// </summary>
        public void ForceCompleteTransfer()
        {
            foreach (var section in allSections)
            {
                section.ForceCompleteTransfer();
                Release(section);
            }
        }

        public int TrasferingCount(PassengerType type)
        {
            return sectionDictionary[type].TransferingCount;
        }

        public bool AllTransferedBy(PassengerType type)
        {
            return sectionDictionary[type].AllTransfered;
        }

        public bool AllTransfered
        {
            get { return commonSection.AllTransfered && handicappedSection.AllTransfered; }
        }

        /// <summary>
        /// Passed to each section's Transfer as the per-passenger action.
        /// </summary>
        protected abstract void TransferAction(IPassenger passenger);

        public virtual void RequestStop(PassengerType type)
        {
            sectionDictionary[type].RequestStop();
        }

        public bool IsStopRequested(PassengerType type)
        {
            return sectionDictionary[type].IsStopRequested;
        }

        public bool AnyStopRequest()
        {
            return commonSection.IsStopRequested || handicappedSection.IsStopRequested;
        }

        public void ClearRequest(PassengerType type)
        {
            sectionDictionary[type].ClearRequest();
        }

        public int CountFreePlaces(PassengerType type)
        {
            return sectionDictionary[type].CountFreePlaces();
        }

        public int CountBy(PassengerType type)
        {
            return sectionDictionary[type].Count;
        }

        public int Count { get { return commonSection.Count + handicappedSection.Count; } }

        public PathFinding.GraphManager GetGraphManager(PassengerType type)
        {
            return sectionDictionary[type].GraphManager;
        }

        public virtual PlaceManager GetPlaceManager(PassengerType type)
        {
            return sectionDictionary[type].PlaceManager;
        }

        /// <summary>
        /// Subclasses define how a passenger arriving from another container is taken in.
        /// </summary>
        public abstract void Receive(IPassenger p);

        public IEnumerator<IPassenger> GetEnumerator()
        {
            // Enumerates the common passengers first, then the handicapped ones.
            return commonSection.Concat(handicappedSection).GetEnumerator(); ;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region section action handlers
        void HandleCommonTransferStart()
        {
            OnTransferStart?.Invoke(PassengerType.Common);
        }

        void HandleCommonTransferCompleted()
        {
            OnTransferCompleted?.Invoke(PassengerType.Common);
        }

        void HandleHandicappedTransferStart()
        {
            OnTransferStart?.Invoke(PassengerType.Handicapped);
        }

        void HandleHandicappedTransferCompleted()
        {
            OnTransferCompleted?.Invoke(PassengerType.Handicapped);
        }
        #endregion

        /// <summary>
        /// Unhooks the forwarded section events, then releases every passenger still held,
        /// returning each one to the factory.
        /// </summary>
        public virtual void Dispose()
        {
            this.commonSection.OnTransferStart -= HandleCommonTransferStart;
            this.commonSection.OnTransferCompleted -= HandleCommonTransferCompleted;

            this.handicappedSection.OnTransferStart -= HandleHandicappedTransferStart;
            this.handicappedSection.OnTransferCompleted -= HandleHandicappedTransferCompleted;

            foreach (var section in allSections)
            {
                Release(section);
            }
        }
    }
}
