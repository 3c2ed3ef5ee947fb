/*
 * Records the light state of a traffic vehicle as six flags: position/dip, brakes, left blinker,
 * right blinker, dip-light clone active, and emergency. Init first fills the scratch list to six
 * entries and takes a baseline snapshot. HasToRecord compares each live value against the last
 * snapshot. DoRecord takes a fresh snapshot and writes it. Most flags are read from float
 * properties on the chassis renderer's property block through ReplayTrafficVehicleLightsCommon.
 * The dip-light flag is read from the clone GameObject's active state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleLightsRecorder : ReplayBaseRecorder
    {
        public override RecorderID ID => RecorderID.TRAFFICVEHICLE_LIGHTS;

        private JALTALORTrafficVehicleGraphicsDescriptor descriptor;
        private DataTypes.ReplayMultipleBoolData currentStatus;
        /// <summary>
        /// Holds the six flag values in fixed slots 0 to 5, the same order GetCurrentStatus fills
        /// and AnyLightHasChanged compares. The 6 sets Capacity only, so Init must add the entries
        /// before the indexer can be used.
        /// </summary>
        private List<bool> tempData = new List<bool>(6);
        private MaterialPropertyBlock materialPropertyBlock;

        protected override void Init()
        {
            descriptor = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();
            // Loops to Capacity (6) because Count is still 0 here. Each Add creates a slot that
            // GetCurrentStatus later overwrites.
            for (int i = 0; i < tempData.Capacity; i++)
            {
                tempData.Add(false);
            }
            materialPropertyBlock = new MaterialPropertyBlock();
            // Takes the baseline the first HasToRecord compares against. It must run after the
            // list and the property block exist.
            currentStatus = GetCurrentStatus();
        }

        protected override void WriteDefaultData()
        {
            // Writes the number of flags (6 when built from tempData) as a short. This is the
            // header that precedes the recorded samples.
            Writer.Write((short)currentStatus.Status.Count);
        }

        protected override void DoRecord()
        {
            currentStatus = GetCurrentStatus();
            currentStatus.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return AnyLightHasChanged();
        }

        protected override void Dispose()
        {
            tempData.Clear();
            tempData = null;
            materialPropertyBlock.Clear();
            materialPropertyBlock = null;
            base.Dispose();
        }

        /// <summary>
        /// Reads the chassis block once, then checks the flags in the same index order as
        /// GetCurrentStatus, returning true at the first mismatch. Slot 4 is compared only when a
        /// dip-light clone exists.
        /// </summary>
        bool AnyLightHasChanged()
        {
            descriptor.ChasisRenderer.GetPropertyBlock(materialPropertyBlock);
            if (currentStatus.Status[0] != ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_PositionDips"))
                return true;

            if (currentStatus.Status[1] != ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_Brakes"))
                return true;

            if (currentStatus.Status[2] != ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_LBlinker"))
                return true;

            if (currentStatus.Status[3] != ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_RBlinker"))
                return true;

            if (ObjectUtil.IsNotNull(descriptor.DipLightClone) && currentStatus.Status[4] != descriptor.DipLightClone.activeSelf)
                return true;

            return currentStatus.Status[5] != ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_Emergency");
        }

        DataTypes.ReplayMultipleBoolData GetCurrentStatus()
        {
            // Refreshes the shared block from the chassis renderer so all five property reads see
            // the current values.
            descriptor.ChasisRenderer.GetPropertyBlock(materialPropertyBlock);
            tempData[0] = ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_PositionDips");
            tempData[1] = ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_Brakes");
            tempData[2] = ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_LBlinker");
            tempData[3] = ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_RBlinker");
            // Without a clone, slot 4 keeps whatever it held before: false from Init, or the last
            // value read.
            if (ObjectUtil.IsNotNull(descriptor.DipLightClone))
            {
                tempData[4] = descriptor.DipLightClone.activeSelf;
            }
            tempData[5] = ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_Emergency");
            // The snapshot is built from the shared scratch list.
            return new DataTypes.ReplayMultipleBoolData(tempData);
        }

        public override bool ShouldAddRecorder()
        {
            var smkTrafficVehicleGraphicsDescriptor = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();
            // Requires the graphics descriptor and its DipLight object. Init and the snapshot
            // methods dereference the descriptor without further checks.
            return ObjectUtil.IsNotNull(smkTrafficVehicleGraphicsDescriptor) && ObjectUtil.IsNotNull(smkTrafficVehicleGraphicsDescriptor.DipLight);
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 10;
        }
    }
}
