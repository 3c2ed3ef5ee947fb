using System.Collections.Generic;
using Perception.Stimulus;

namespace Perception.Sensor
{
    /// <summary>
    /// Reads the radar stimuli (the entities inside the radar box in front of the vehicle) and tells, for each of
    /// a list of distances, whether one of them is nearer than it.
    /// </summary>
    [System.Serializable]
    public class ProximityRadarSensor : SensorBase
    {
        private IEnumerable<RadarStimulus> EntitiesDetected { get; set; }

        public void Init(IEnumerable<RadarStimulus> entitiesDetected)
        {
            EntitiesDetected = entitiesDetected;
        }

        public override void Update()
        {
        }

        public bool[] HasEntitiesInThisDistances(float[] distances)
        {
            bool[] result = new bool[distances.Length];
            if (!enabled || ObjectUtil.IsNull(EntitiesDetected))
            {
                return result;
            }

            foreach (RadarStimulus stimulus in EntitiesDetected)
            {
                for (int i = 0; i < distances.Length; i++)
                {
                    if (stimulus.distance <= distances[i])
                    {
                        result[i] = true;
                    }
                }
            }

            return result;
        }

        public override void FinalizeInScene()
        {
        }
    }
}
