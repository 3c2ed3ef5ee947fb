using System.Collections.Generic;

namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Plugin that loads the scenes of the exercise's scenery.
    /// </summary>
    public interface IScenesLoaderPlugin : IOrchestratorPlugin
    {
        List<string> LoadedScenes { get; }
    }
}
