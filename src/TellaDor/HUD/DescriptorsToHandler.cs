using System.Collections.Generic;
using TellaDor.Configuration;

namespace TellaDor.HUD
{
    /// <summary>
    /// Pairs of HUD descriptor (key) and the component that handles it (value), read from the encrypted
    /// configuration/hud/Resources/DescriptorsToHandler.xml: those for every mode, for the simulation
    /// and for the instructor post (PI) and replay.
    /// </summary>
    public class DescriptorsToHandler
    {
        public List<BaseParam> Common = new List<BaseParam>();

        public List<BaseParam> Simulation = new List<BaseParam>();

        public List<BaseParam> Pi = new List<BaseParam>();
    }
}
