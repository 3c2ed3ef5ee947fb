/*
 * Replays the vehicle's skin id. Play reads the stored value for the index and calls SetSkinById
 * only when it differs from the current skin's id, so repeated frames do not reapply the skin.
 */
using TellaDor.Services.Replay.DataTypes;
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayVehicleSkinPlayer : ReplayBasePlayer<ReplayEnumData>
    {
        private VehicleMeshDescriptor descriptor;

        public override void InitPlayer()
        {
            descriptor = GetComponent<VehicleMeshDescriptor>();
        }

        public override void LoadDefaultData(BinaryReader reader) { }

        public override void Play(int index)
        {
            ReplayEnumData result = RecordData.Get(index);

            // Compares as short, the same cast the skin recorder uses when comparing.
            if ((short)descriptor.CurrentSkin.id == result.Value) { return; }

            descriptor.SetSkinById((VehicleMeshDescriptor.Skin.Id)result.Value);
        }
    }
}
