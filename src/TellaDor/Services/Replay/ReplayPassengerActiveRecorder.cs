/*
 * Records whether a passenger or wheelchair object is active in the hierarchy, writing a new bool
 * only when that state changes. Init caches the starting state, and HasToRecord compares it with a
 * fresh sample. DoRecord then refreshes the cache and writes it.
 */
using TellaDor.Services.Passengers;
using System;
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplayPassengerActiveRecorder : ReplayBaseRecorder
    {
        private ReplayBoolData currentStatus;

        public override RecorderID ID
        {
            get
            {
                return RecorderID.PASSENGER_ACTIVE;
            }
        }

        #region Public_Methods

        protected override void Init()
        {
            currentStatus = GetCurrentStatus();
        }

        protected override void WriteDefaultData()
        {

        }

        protected override void DoRecord()
        {
            currentStatus = GetCurrentStatus();
            currentStatus.Write(Writer);
        }

        private ReplayBoolData GetCurrentStatus()
        {
            // activeInHierarchy is false when any parent is inactive, not only when this object
            // is.
            return new ReplayBoolData(gameObject.activeInHierarchy);
        }

        protected override bool HasToRecord()
        {
            return !currentStatus.Equals(GetCurrentStatus());
        }

        public override bool ShouldAddRecorder()
        {
            // An object qualifies either by having the component or by having "Wheelchair" in its
            // name.
            return GetComponent<PassengerDescriptor>() != null || name.Contains("Wheelchair");
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 3;
        }

        #endregion

    }
}
