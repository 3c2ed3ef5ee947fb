/*
 * Base for actions that run a fleet-service operation when their state is entered. Zenject fills
 * the service and context fields through Construct, and OnEnter then hands control to the
 * subclass's ExecuteSimFleetOperation. The action must be injected before its state is entered,
 * because subclasses use these fields.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions {
    public abstract class SimFleetFsmStateAction : FsmStateAction {

        protected ISimFleetService SimFleetService;
        protected IContextService ContextService;

        readonly string logTag = typeof(SimFleetFsmStateAction).ToString();
        
        protected WSResult result;

        [Inject]
        protected void Construct(ISimFleetService simFleetService, IContextService contextService) {
            SimFleetService = simFleetService;
            ContextService = contextService;
        }

        public override void OnEnter() {
            base.OnEnter();
            ExecuteSimFleetOperation();
        }

        public abstract void ExecuteSimFleetOperation();
    }
}
