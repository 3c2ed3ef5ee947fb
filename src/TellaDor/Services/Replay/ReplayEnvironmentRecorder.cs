/*
 * Snapshots environmentService.EnvironmentConfig into a ReplayEnvironmentData and writes it only
 * when it differs from the last snapshot written, checked every fifteenth frame. The recorder is
 * added only to objects that carry a ReplayServicesDescriptor.
 */
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the environment (daytime, weather, intensity, wind and modifiers) whenever it changes.
    /// </summary>
    public class ReplayEnvironmentRecorder : ReplayBaseRecorder
    {
        [Inject]
        private IEnvironmentService environmentService;

        private ReplayEnvironmentData currentStatus;
        private ReplayEnvironmentData nextStatus;

        public override RecorderID ID => RecorderID.ENVIRON;

        protected override void Init()
        {
            currentStatus = new ReplayEnvironmentData(environmentService.EnvironmentConfig);
            // On the forced first record HasToRecord is skipped, so the snapshot taken here is the
            // one written.
            nextStatus = currentStatus;
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            currentStatus = nextStatus;
            currentStatus.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // The snapshot built here is kept in nextStatus, so DoRecord writes exactly the state
            // that was compared rather than a newer read.
            nextStatus = new ReplayEnvironmentData(environmentService.EnvironmentConfig);
            return !currentStatus.Equals(nextStatus);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 15;
        }
    }
}
