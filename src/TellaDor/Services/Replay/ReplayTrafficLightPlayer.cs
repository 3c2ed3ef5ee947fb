/*
 * Replays traffic light states by id. InitPlayer indexes every LogicTrafficLight in the scene by
 * its _id, and each played index applies the recorded light type, time and barrier rotation to the
 * matching lights. Only lights whose green light lies within 100 units of the first graphic
 * vehicle are updated, and recorded ids with no match in the scene are skipped. LoadData reads the
 * short light count, then index-tagged entries until an index of -1.
 */
using TellaDor.Services.Replay.DataTypes;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficLightPlayer : ReplayBasePlayer<ReplayMultipleTrafficLightData>
    {
        List<LogicTrafficLight> allTrafficLights = new List<LogicTrafficLight>();
        Dictionary<int, LogicTrafficLight> lightsDict = new Dictionary<int, LogicTrafficLight>();

        [Inject]
        ISceneReplayService _replayService;

        private int length;

        public override void InitPlayer()
        {
            lightsDict.Clear();
            allTrafficLights = FindObjectsOfType<LogicTrafficLight>().ToList();
            foreach (LogicTrafficLight light in allTrafficLights)
            {
                // Dictionary.Add throws if two lights share an _id.
                lightsDict.Add(light._id, light);
            }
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
                ReplayMultipleTrafficLightData data = new ReplayMultipleTrafficLightData(length);
                data.Read(reader);
                RecordData.Add(index, data);
            }

            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            var data = RecordData.Get(index);
            foreach (ReplayTrafficLightData lightData in data.Lights)
            {
                // For example, a light 120 units from the vehicle keeps its current state until
                // the vehicle comes within 100 units.
                if (lightsDict.ContainsKey(lightData.TrafficLightId) && Vector3.Distance(_replayService.GraphicVehicles[0].transform.position, lightsDict[lightData.TrafficLightId].greenLight.transform.position) < 100)
                    lightsDict[lightData.TrafficLightId].SetTrafficLightOn(lightData.LightType, lightData.CurrentTime, lightData.RotX);
            }
        }

        protected override void DoDestroy()
        {
            allTrafficLights.Clear();
            allTrafficLights = null;
            lightsDict.Clear();
            lightsDict = null;
        }
    }
}
