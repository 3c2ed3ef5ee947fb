/*
 * Stops networking through the injected network service when the state is entered and finishes
 * right after StopNetwork returns.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK NetworkService")]
    public class StopNetAction : FsmStateAction
    {
        [Inject]
        INetworkService networkService;

        public override void OnEnter()
        {
            base.OnEnter();
            Execute();
        }

        private void Execute()
        {
            networkService.StopNetwork();
            Finish();
        }
    }
}
