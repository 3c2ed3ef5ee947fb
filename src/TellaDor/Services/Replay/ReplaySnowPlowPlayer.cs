/*
 * Replays snow thickness mode changes. Each played index reads a recorded short, casts it to
 * ThicknessSnowMode and applies it to the deformable surface, but only when it differs from the
 * surface's current ThicknessSnowDefault.
 */
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Replay.DataTypes;
using System.IO;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplaySnowPlowPlayer : ReplayBasePlayer<ReplayEnumData>
    {
        [Inject]
        IEnvironmentComponents _envComponents;

        public override void InitPlayer()
        { }

        public override void Play(int index)
        {
            if (ObjectUtil.IsNull(_envComponents.DeformableSurfaceEnvironment))
                return;

            ThicknessSnowMode data = (ThicknessSnowMode)RecordData.Get(index).Value;

            if (_envComponents.DeformableSurfaceEnvironment.ThicknessSnowDefault == data) { return; }

            // Mode value 0 is passed as off, and any other value is passed as on along with the
            // mode itself.
            bool status = (data != 0);
            _envComponents.DeformableSurfaceEnvironment.OnThicknessSnow(status, data);
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            //no default data
        }
    }
}
