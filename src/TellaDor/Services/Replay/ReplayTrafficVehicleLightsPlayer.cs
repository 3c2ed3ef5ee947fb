/*
 * Replays a traffic vehicle's lights from a recorded array of booleans. Five slots drive shader
 * properties on the chassis renderer through one reused MaterialPropertyBlock, and one slot
 * toggles the dip light object. LoadData reads the short slot count, then index-tagged entries of
 * that size until an index of -1. Play reads slots 0 to 5 by fixed position, so every entry must
 * hold at least six values.
 */
using TellaDor.Services.Replay;
using TellaDor.Services.Replay.DataTypes;
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleLightsPlayer : ReplayBasePlayer<ReplayMultipleBoolData>
    {
        JALTALORTrafficVehicleGraphicsDescriptor descriptor;

        Renderer _renderer;
        /// <summary>
        /// Created once in InitPlayer and reused for every property set, so Play allocates no new
        /// block.
        /// </summary>
        MaterialPropertyBlock _materialPropertyBlock;

        private int length;

        public override void InitPlayer()
        {
            descriptor = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();
            _renderer = descriptor.ChasisRenderer;
            _materialPropertyBlock = new MaterialPropertyBlock();
        }

        protected override void DoDestroy()
        {
            _materialPropertyBlock.Clear();
            _materialPropertyBlock = null;
            base.DoDestroy();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            for (int index = reader.ReadInt32(); index != -1; index = reader.ReadInt32())
            {
                ReplayMultipleBoolData data = new ReplayMultipleBoolData(length);
                data.Read(reader);
                RecordData.Add(index, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            ReplayMultipleBoolData data = RecordData.Get(index);

            // The slot order is 0 position and dips, 1 brakes, 2 left blinker, 3 right blinker, 4
            // dip light object, 5 emergency. The recorded data has to follow this order.
            ReplayTrafficVehicleLightsCommon.SetPropertyStatus(_renderer, _materialPropertyBlock, "_PositionDips", data.Status[0]);
            ReplayTrafficVehicleLightsCommon.SetPropertyStatus(_renderer, _materialPropertyBlock, "_Brakes", data.Status[1]);
            ReplayTrafficVehicleLightsCommon.SetPropertyStatus(_renderer, _materialPropertyBlock, "_LBlinker", data.Status[2]);
            ReplayTrafficVehicleLightsCommon.SetPropertyStatus(_renderer, _materialPropertyBlock, "_RBlinker", data.Status[3]);

            descriptor.DipLight.gameObject.SetActive(data.Status[4]);

            ReplayTrafficVehicleLightsCommon.SetPropertyStatus(_renderer, _materialPropertyBlock, "_Emergency", data.Status[5]);
        }
    }
}
