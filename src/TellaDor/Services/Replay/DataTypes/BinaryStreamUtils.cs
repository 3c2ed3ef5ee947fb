using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    /// <summary>
    /// Reads and writes the Unity value types that the replay data holds (a colour as four floats r, g, b, a).
    /// </summary>
    public static class BinaryStreamUtils
    {
        public static void Write(BinaryWriter writer, Color color)
        {
            writer.Write(color.r);
            writer.Write(color.g);
            writer.Write(color.b);
            writer.Write(color.a);
        }

        public static Color ReadColor(BinaryReader reader)
        {
            float r = reader.ReadSingle();
            float g = reader.ReadSingle();
            float b = reader.ReadSingle();
            float a = reader.ReadSingle();
            return new Color(r, g, b, a);
        }
    }
}
