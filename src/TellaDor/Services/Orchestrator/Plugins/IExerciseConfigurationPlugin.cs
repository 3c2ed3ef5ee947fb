using System.Collections.Generic;

namespace TellaDor.Services.Orchestrator.Plugins
{
	/// <summary>
	/// Plugin with parameters from the current exercise configuration components.
	/// </summary>
	public interface IExerciseConfigurationPlugin : IOrchestratorPlugin
    {
	    IExerciseConfiguration ExerciseConfiguration { get; }
	    /// <summary>
	    /// Exercise parameters as plain string pairs, one value per key.
	    /// </summary>
	    Dictionary<string, string> ExerciseParams { get; }
	}
}
