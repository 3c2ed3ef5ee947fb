/*
 * Exposes whether AGX is enabled and the AGXUnity Simulation instance.
 */
using AGXUnity;

namespace TellaDor.Services.Orchestrator.Plugins.AlgorixPlugin
{
    public interface IAlgorixEnablerPlugin
    {
        bool IsEnabled { get; }
        Simulation AGXSimulation { get; }
    }
}
