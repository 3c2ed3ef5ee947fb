/*
 * Applies the recorded environment through IEnvironmentService: daytime and weather modifiers,
 * intensity, wind, then every stored modifier event state. Frames whose data equals the last
 * applied data are skipped.
 */
using System.IO;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayEnvironmentPlayer : ReplayBasePlayer<ReplayEnvironmentData>
    {
        [Inject]
        private IEnvironmentService environmentService;

        private ReplayEnvironmentData lastStatus;

        public override void InitPlayer()
        {
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void Play(int index)
        {
            ReplayEnvironmentData data = RecordData.Get(index);
            // lastStatus starts null, so the first Play always applies the full state.
            if (ObjectUtil.IsNotNull(lastStatus) && lastStatus.Equals(data))
                return;

            lastStatus = data;

            environmentService.SetModifier(data.Daytime);
            environmentService.SetModifier(data.Weather);
            environmentService.SetIntensity(data.Intensity);
            environmentService.SetWindIntensity(data.IntensityWind);
            environmentService.SetWindDirection(data.DirectionWind);

            // Modifier events are applied last, after the base daytime and weather modifiers are
            // set.
            foreach (var modifier in data.CurrentModifierEventsState)
            {
                environmentService.SetModifier(modifier.Key, modifier.Value);
            }
        }
    }
}
