/*
 * Stores a vehicle light on/off flag as a float shader property in a renderer's
 * MaterialPropertyBlock, and reads that flag back.
 */
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleLightsCommon
    {
        /// <summary>
        /// A value above 0.5 counts as on. For example, 0.7 reads as true and 0.3 as false, so
        /// values set by SetPropertyStatus (1 or 0) round-trip exactly.
        /// </summary>
        public static bool GetPropertyStatus(MaterialPropertyBlock materialPropertyBlock, string property)
        {
            return materialPropertyBlock.GetFloat(property) > 0.5f;
        }

        /// <summary>
        /// Fetches the renderer's current block before writing, so other properties already on the
        /// renderer survive the change.
        /// </summary>
        public static void SetPropertyStatus(Renderer renderer, MaterialPropertyBlock materialPropertyBlock, string property, bool set)
        {
            renderer.GetPropertyBlock(materialPropertyBlock);
            materialPropertyBlock.SetFloat(property, set ? 1f : 0f);
            renderer.SetPropertyBlock(materialPropertyBlock);
        }
    }
}
