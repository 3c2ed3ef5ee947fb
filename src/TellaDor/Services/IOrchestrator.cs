/*
 * Orchestrator contract with init, scene finalization through a completion callback, exercise end
 * and reboot. It raises load-progress, load-complete and ready events, and registers initialize,
 * finalize-in-exercise and finalize-in-scene participants.
 */
namespace TellaDor.Services {
	public interface IOrchestrator {
        bool OrchestratorReady { get; }
        void Init ();
		void InvokeFinalizeInScene (System.Action onFinish);
		void InvokeEndExercise ();
		void InvokeReboot();
		event LoadProgress OnLoadProgress;
		event LoadComplete OnLoadComplete;
        event System.Action<IOrchestrator> Ready;

        void SubscribeInitializeInScene (IInitializeInScene initializeInScene);
		void SubscribeFinalizeInExercise (IFinalizeInExercise finalizeInExercise);
		void SubscribeFinalizeInScene (IFinalizeInScene finalizeInScene);
	}
}
