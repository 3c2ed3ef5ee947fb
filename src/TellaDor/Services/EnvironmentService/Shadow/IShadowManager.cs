using UnityEngine;
using UnityEngine.Rendering;

namespace TellaDor.Services.EnvironmentService.Shadow
{
    /// <summary>
    /// Agx have their own shadow cascade edits , check shader variants to see all the shadow cascades  variants supported 
    /// NoCastescades -->_SHADOW_CASCADES_LOWEST_LOD
    /// 2cascades --> _SHADOW_CASCADES_LOW_LOD 
    /// other --> no variant ( so 4 cascades version)
    /// </summary>
    public enum ShadowCascades
    {
        /// <summary>
        /// Values equal the cascade count (0, 2, 4), so casting to int yields it.
        /// </summary>
        NoCascades = 0,
        TwoCascades = 2,
        FourCascades = 4
    }
    public interface IShadowManager
    {
        void OutOfTunnel();
        void ToggleTunnelDistance();
    }
}
