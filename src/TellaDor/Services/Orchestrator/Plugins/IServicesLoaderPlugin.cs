namespace TellaDor.Services.Orchestrator.Plugins
{
	/// <summary>
	/// Contains the orchestator services, pair of success and failure events.
	/// </summary>
	public interface IServicesLoaderPlugin : IOrchestratorPlugin, IRebootable
    {
		/// <summary>
		/// Separate finalize steps for scene scope and exercise scope. The loader is also
		/// IRebootable.
		/// </summary>
		void FinalizeInScene();
		void FinalizeInExercise();
    }
}
