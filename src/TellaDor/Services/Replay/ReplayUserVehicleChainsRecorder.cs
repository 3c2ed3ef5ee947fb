/*
 * Records whether a vehicle's chains are enabled, writing a boolean each time the state flips.
 * HasToRecord reads the live state into currentData. DoRecord writes that value and makes it the
 * new reference, so DoRecord relies on a preceding HasToRecord.
 */
using TellaDor.Services.Replay.DataTypes;
using VehicleDynamics.ComponentBasedModel;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleChainsRecorder : ReplayBaseRecorder
    {
        Chains chains;
        public override RecorderID ID => RecorderID.PICKUP_CHAINS;

        DataTypes.ReplayBoolData data;

        DataTypes.ReplayBoolData currentData;

        protected override void Init()
        {
            chains = GetComponent<Chains>();
           
            // Both fields start from the same live state, so the first record happens only after a
            // change.
            data = CurrentStatus();
            currentData = data;           
        }       

        ReplayBoolData CurrentStatus()
        {
            return new ReplayBoolData(chains.EnabledChains);
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            data = currentData;
            data.Write(Writer);
        }
      
        protected override bool HasToRecord()
        {
            currentData = CurrentStatus();
            // Compares only the Status flag. For example, if the last written value is false and
            // the chains are now enabled, this returns true.
            return currentData.Status != data.Status;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<Chains>());
        }
    }
}
