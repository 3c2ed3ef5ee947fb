/*
 * Records a police light handler's blinking and left-light flags whenever either one changes.
 * HasToRecord samples both into currentData and compares them with the last written pair. DoRecord
 * makes that sample the written pair and writes it, so it relies on HasToRecord running first.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.Vehicles;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayPoliceLightsRecorder : ReplayBaseRecorder
    {

        private PoliceLightHandler lights;
        private ReplayMultipleBoolData data;
        private ReplayMultipleBoolData currentData;

        public override RecorderID ID
        {
            get
            {
                return RecorderID.POLICE_LIGHTS;
            }
        }

        protected override void Init()
        {
            lights = GetComponent<PoliceLightHandler>();
            data = CurrentStatus();
            currentData = data;
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 1;
        }

        private ReplayMultipleBoolData CurrentStatus()
        {
            // The order matters: the player reads index 0 as blinking and index 1 as left light
            // on.
            return new ReplayMultipleBoolData(new List<bool>{lights._blinking, lights.leftLightOn});
        }

        protected override void WriteDefaultData()
        {
            // This writes 2, the number of flags in each record.
            Writer.Write((Int16) CurrentStatus().Status.Count);
        }

        protected override void DoRecord()
        {
            data = currentData;
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentData = CurrentStatus();
            return currentData.Status[0] != data.Status[0] || currentData.Status[1] != data.Status[1];
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<PoliceLightHandler>());
        }
    }
}
