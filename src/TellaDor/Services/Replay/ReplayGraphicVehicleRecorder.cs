using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Marks the graphic model of a user vehicle in the replay (no data: the player makes it one of the replay's graphic vehicles).
    /// </summary>
    public class ReplayGraphicVehicleRecorder : ReplayBaseRecorder
    {
        private ReplayEmptyData data = new ReplayEmptyData();

        public override RecorderID ID => RecorderID.GRPVEH;

        protected override void Init()
        {
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return false;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<VehicleMeshDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            MemoryReservationInKiloBytes = 1;
        }
    }
}
