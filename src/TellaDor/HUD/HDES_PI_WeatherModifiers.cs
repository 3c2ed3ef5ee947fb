/*
 * Holds seven Selectable references for the weather modifier options, from fog, oil and
 * aquaplaning to degraded asphalt, dust cloud, chains and lateral adherence.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Panel con los modificadores del clima
    /// </summary>
    public class HDES_PI_WeatherModifiers : AbstractHComponentDescriptor
    {
        public Selectable FogButton;
        public Selectable OilButton;
        public Selectable AquaplaningButton;
        public Selectable DegradedAsphaltButton;
        public Selectable DustCloudButton;
        public Selectable ChainsSelectable;
        public Selectable LatAdherenceSelectable;
    }
}
