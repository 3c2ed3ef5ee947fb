/*
 * Records a passenger's type as a bool, true for Handicapped, writing a record only when the type
 * changes. Init caches the starting value, and HasToRecord compares it with the descriptor's
 * current type. DoRecord refreshes the cache and writes it.
 */
using TellaDor.Services.Passengers;
using TellaDor.Services.Passengers.AnimationNamespace;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplayPassengerTypeRecorder : ReplayBaseRecorder
    {
        private PassengerDescriptor descriptor;
        private ReplayBoolData currentStatus;


        public override RecorderID ID
        {
            get
            {
                return RecorderID.PASSENGER_TYPE;
            }
        }

        #region Public_Methods

        protected override void Init()
        {
            descriptor = GetComponent<PassengerDescriptor>();
            currentStatus = GetCurrentPassengerType();
        }

        protected override void WriteDefaultData()
        {
   
        }

        protected override void DoRecord()
        {
            currentStatus = GetCurrentPassengerType();
            currentStatus.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return !currentStatus.Equals(GetCurrentPassengerType());
        }

        
        
        public override bool ShouldAddRecorder()
        {
            // This uses Unity's overloaded null check, so destroyed components count as absent.
            return GetComponent<PassengerDescriptor>() != null;
        }
        
        private ReplayBoolData GetCurrentPassengerType()
        {
            return new ReplayBoolData(IsHandicapped());
        }

        private bool IsHandicapped()
        {
            // Any type other than Handicapped is stored as false, and the player turns false back
            // into Normal.
            return descriptor._passengerType.Equals(PassengerType.Handicapped);
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 3;
        }

        #endregion


    }
}
