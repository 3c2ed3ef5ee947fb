/*
 * Serves as the base for orchestrator PlayMaker actions, injecting the orchestrator, the context
 * service and the configuration into protected fields for subclasses.
 */
using HutongGames.PlayMaker;

using TellaDor.Configuration;
using TellaDor.Services;

using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    public abstract class OrchestratorFsmStateAction : FsmStateAction
    {
        [Inject]
        protected IOrchestrator orchestrator;

        [Inject]
        protected IContextService context;

        [Inject]
        protected IConfiguration configuration;
    }
}
