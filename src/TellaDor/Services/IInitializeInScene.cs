namespace TellaDor.Services {
    /// <summary>
    /// Interface for all services or classes that need to be connected to the Orchestrator
    /// </summary>
    /// <remarks>
    /// It represents an init step for a service in a scene.
    /// </remarks>
	public interface IInitializeInScene {
		/// <summary>
		/// Receives the orchestrator so the step can register through SubscribeInitializeInScene.
		/// </summary>
		void SubscribeToFlow(IOrchestrator orchestrator);
		void InitializeInScene();
	}
}
