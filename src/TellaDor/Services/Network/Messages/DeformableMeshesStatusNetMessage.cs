/*
 * Carries the height data of one deformable mesh tile across the network. Serialize writes the
 * zone id, the tile index and the number of heights as 16-bit values, followed by each height as a
 * float. Deserialize reads the same fields in the same order into a new array. HeightsArray has to
 * be set before Serialize runs. Zone id, tile index and height count must each fit in a short.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class DeformableMeshesStatusNetMessage : BaseNetMessage
    {
        // zone id ; vertices heights

        public DeformableMeshStatusData Data { get; set; }

        public DeformableMeshesStatusNetMessage()
        {
            Data = new DeformableMeshStatusData();
        }
        ~DeformableMeshesStatusNetMessage()
        {
            Data.HeightsArray = null;
            Data = null;
        }
        public void AddData(int zoneid, int tileindex, Vector3[] vertexarray)
        {
            Data.ZoneId = zoneid;
            Data.TileIndex = tileindex;
        }
        /// <summary>
        /// Wire layout: short zone id, short tile index, short count, then count floats.
        /// Deserialize depends on this exact order.
        /// </summary>
        public override void Serialize(NetworkWriter writer)
        {
            try
            {
                writer.Write((short)Data.ZoneId);
                writer.Write((short)Data.TileIndex);
                // Takes the length of the one-dimensional heights array, so a 100-element array
                // writes 100 floats after the header.
                int fnheights = Data.HeightsArray.GetLength(0);
                writer.Write((short)fnheights);
                for (int i = 0; i < fnheights; i++)
                {
                    writer.Write(Data.HeightsArray[i]);
                }
            }


            catch (System.Exception)
            {
                throw;
            }

        }

        public override void Deserialize(NetworkReader reader)
        {
            
            
            Data.ZoneId = reader.ReadInt16();
            Data.TileIndex = reader.ReadInt16();
            int fnheights = reader.ReadInt16(); 
            // A fresh array is made on every read, and it replaces any earlier HeightsArray as a
            // whole.
            float[] heightArray= new float[fnheights];
            for (int i = 0; i < fnheights; i++)
            {

                heightArray[i] =  reader.ReadSingle();
                      
            }
            Data.HeightsArray = heightArray;

        }
    }


}
