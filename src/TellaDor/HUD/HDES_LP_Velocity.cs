/*
 * Exposes the single speedometer component used by the LP velocity panel.
 */
namespace TellaDor.HUD
{

    public class HDES_LP_Velocity : AbstractHComponentDescriptor
    {
        public LedLoeaderVelocimeter Velocimeter;
    }

}
