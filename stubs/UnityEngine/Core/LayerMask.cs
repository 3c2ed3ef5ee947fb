// Stand-in for UnityEngine.LayerMask (Unity engine): a bit mask of layers, and the layer names of the
// project's settings (Unity's built-in layers; the host adds the project's own with UnityHost.AddLayer).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        internal static readonly string[] Names = new string[32];

        static LayerMask()
        {
            Names[0] = "Default";
            Names[1] = "TransparentFX";
            Names[2] = "Ignore Raycast";
            Names[4] = "Water";
            Names[5] = "UI";
        }

        private int mask;

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask result;
            result.mask = intVal;
            return result;
        }

        public static string LayerToName(int layer)
        {
            return layer < 0 || layer >= Names.Length ? string.Empty : Names[layer] ?? string.Empty;
        }

        public static int NameToLayer(string layerName)
        {
            return System.Array.IndexOf(Names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            var result = 0;
            foreach (var layerName in layerNames)
            {
                var layer = NameToLayer(layerName);
                if (layer != -1)
                {
                    result |= 1 << layer;
                }
            }
            return result;
        }
    }
}
