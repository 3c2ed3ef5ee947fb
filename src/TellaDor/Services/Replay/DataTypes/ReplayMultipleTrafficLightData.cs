/*
 * Records a fixed-size list of traffic light states per frame. The count is set at construction,
 * and serialization chains to each ReplayTrafficLightData, eight bytes per light. The list
 * constructor copies each light into a new instance, so later changes to the source lights do not
 * alter the recorded frame.
 */
using System.Collections.Generic;
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayMultipleTrafficLightData : ReplayBaseData
    {
        // --------------------------------
        // Properties 
        // --------------------------------

        private int length;

        public List<ReplayTrafficLightData> Lights = new List<ReplayTrafficLightData>();

        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayMultipleTrafficLightData() { }

        public ReplayMultipleTrafficLightData(int count)
        {
            length = count;
            // Default elements give Read instances to fill in place.
            Lights = new List<ReplayTrafficLightData>(length);
            for (int i = 0; i < length; i++)
            {
                Lights.Add(new ReplayTrafficLightData());
            }
        }

        public ReplayMultipleTrafficLightData(List<ReplayTrafficLightData> lights) : this(lights.Count)
        {
            for (int i = 0; i < length; i++)
            {
                // The copy carries all four values, even though element equality only looks at
                // LightType and TrafficLightId.
                Lights[i] = new ReplayTrafficLightData(lights[i].LightType, lights[i].TrafficLightId, lights[i].CurrentTime, lights[i].RotX);
            }
        }

        // Read
        public override void Read(BinaryReader reader)
        {
            for (int i = 0; i < length; i++)
            {
                Lights[i].Read(reader);
            }
        }

        // Write
        public override void Write(BinaryWriter writer)
        {
            // Walks the whole list rather than length; the two agree only while the list keeps its
            // constructed count.
            foreach (ReplayTrafficLightData trafficLight in Lights)
            {
                trafficLight.Write(writer);
            }
        }

        public override bool Equals(object obj)
        {
            ReplayMultipleTrafficLightData replayMultipleTrafficLightData = obj as ReplayMultipleTrafficLightData;
            if (ObjectUtil.IsNull(replayMultipleTrafficLightData))
            {
                return false;
            }

            if (replayMultipleTrafficLightData.length != length)
            {
                return false;
            }

            for (int i = 0; i < length; i++)
            {
                // Because ReplayTrafficLightData.Equals ignores CurrentTime and RotX, two frames
                // that differ only in those values compare equal.
                if (!replayMultipleTrafficLightData.Lights[i].Equals(Lights[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
            if (ObjectUtil.IsNotNull(Lights))
            {
                Lights.Clear();
                Lights = null;
            }
        }
    }
}
