/*
 * Records every scene traffic light that has a green light, as one snapshot, whenever any light's
 * state or timer changes. Init builds one ReplayTrafficLightData per light and keeps it in two
 * places: currentStatus, which fixes the write order, and lightsMap, keyed by _id, which the
 * checks and updates use. HasToRecord compares the live state and time with the stored entries.
 * DoRecord copies live values into those same entries and then writes them all, so the stored
 * entries hold the last written state, or the initial state before the first write.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficLightRecorder : ReplayBaseRecorder
    {
        List<LogicTrafficLight> allTrafficLights = new List<LogicTrafficLight>();
        List<ReplayTrafficLightData> currentStatus = new List<ReplayTrafficLightData>();
        /// <summary>
        /// Shares its entry objects with currentStatus, so updating an entry through the map
        /// changes the list that gets written.
        /// </summary>
        Dictionary<int, ReplayTrafficLightData> lightsMap = new Dictionary<int, ReplayTrafficLightData>();

        public override RecorderID ID { get { return RecorderID.TRAFFIC_LIGHTS; } }

        protected override void Init()
        {
            allTrafficLights = FindObjectsOfType<LogicTrafficLight>().Where(
                tl => ObjectUtil.IsNotNull(tl.greenLight)).ToList();

            foreach (var light in allTrafficLights)
            {
                // The time and the barrier's X angle are stored truncated to int.
                ReplayTrafficLightData data = new ReplayTrafficLightData(
                    light.LightOn(), light._id,
                    (int)light.currentTime,
                    (int)light.barrier.transform.localRotation.eulerAngles.x);

                currentStatus.Add(data);
                // Add throws on a duplicate _id.
                lightsMap.Add(light._id, data);
            }
        }

        protected override void WriteDefaultData()
        {
            Writer.Write((short)currentStatus.Count);
        }

        protected override void DoRecord()
        {
            // Has to run before the snapshot is built so that the live values are the ones
            // written.
            UpdateStatus();
            ReplayMultipleTrafficLightData data = new ReplayMultipleTrafficLightData(currentStatus);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Barrier rotation alone never triggers a record; it is captured only when a light or
            // its time changes.
            return AnyLightHasChanged() || AnyLightTimeHasChanged();
        }

        private bool AnyLightHasChanged()
        {
            foreach (var light in allTrafficLights)
            {
                var data = lightsMap[light._id];
                if (light.LightOn() != data.LightType)
                    return true;
            }
            return false;
        }

        private bool AnyLightTimeHasChanged()
        {
            foreach (var light in allTrafficLights)
            {
                var data = lightsMap[light._id];
                // When currentTime holds a fraction, e.g. 3.4 against a stored 3, this counts as
                // changed.
                if (light.currentTime != data.CurrentTime)
                    return true;
            }
            return false;
        }

        private void UpdateStatus()
        {
            foreach (var light in allTrafficLights)
            {
                var data = lightsMap[light._id];
                data.LightType = light.LightOn();
                data.CurrentTime = (int)light.currentTime;
                data.RotX = (int)light.barrier.transform.localRotation.eulerAngles.x;
            }
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 8;
        }
    }
}
