/*
 * Records one traffic light's type, id, current time and rotation value per frame, each narrowed
 * to a 16-bit value so an entry takes eight bytes.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayTrafficLightData : ReplayBaseData
    {
        // --------------------------------
        // Properties
        // --------------------------------

        public TSTrafficLight.LightType LightType { get; set; }

        /// <summary>
        /// Unlike the other properties, the id can only be set by the constructor or by Read.
        /// </summary>
        public int TrafficLightId { get; private set; }

        public int CurrentTime { get; set; }

        public int RotX { get; set; }

        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayTrafficLightData() { }

        public ReplayTrafficLightData(TSTrafficLight.LightType lightType, int trafficLightId, int currentTime, int rotX)
        {
            LightType = lightType;
            TrafficLightId = trafficLightId;
            CurrentTime = currentTime;
            RotX = rotX;
        }

        // Read
        public override void Read(BinaryReader reader)
        {
            LightType = (TSTrafficLight.LightType)reader.ReadInt16();
            // The int properties are widened back from int16, so only values that fit a short come
            // back unchanged.
            TrafficLightId = reader.ReadInt16();
            CurrentTime = reader.ReadInt16();
            RotX = reader.ReadInt16();
        }

        // Write
        public override void Write(BinaryWriter writer)
        {
            writer.Write((short)LightType);
            // Unchecked casts wrap values above 32767, so an id of 40000 is stored and read back
            // as -25536.
            writer.Write((short)TrafficLightId);
            writer.Write((short)CurrentTime);
            writer.Write((short)RotX);
        }

        public override bool Equals(object obj)
        {
            // Only LightType and TrafficLightId decide equality, so CurrentTime and RotX may
            // differ; obj must be a non-null ReplayTrafficLightData.
            ReplayTrafficLightData replayTrafficLightData = obj as ReplayTrafficLightData;
            if(replayTrafficLightData.LightType != this.LightType)
            {
                return false;
            }

            if(replayTrafficLightData.TrafficLightId != this.TrafficLightId)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
        }
    }
}
