using HutongGames.PlayMaker;
using TellaDor.Configuration;
using TellaDor.Services;
using System.Collections;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK NetworkService")]
    public class StartDiscovery : FsmStateAction
    {
        [Inject]
        INetworkService networkService;

        [Inject]
        IConfiguration configuration;

        [Inject]
        IContextService context;

        [Inject]
        ISimFleetService simfleet;

        [SerializeField]
        public SimulatorStatus simStatus;


        public override void OnEnter()
        {
            base.OnEnter();
            Execute();
        }

        private void Execute()
        {
            // Finish is called only at the end of the coroutine, after both waits.
            this.StartCoroutine(ChangeDiscovery());
        }

        IEnumerator ChangeDiscovery()
        {
            // Used for ProductModel==PI in order to show PI as the student username
            var UserName = configuration.ProductModel.IsPI ? "PI" : context.CurrentStudent.Name;

            // stop previous service first
            networkService.StopDiscovery();

            // needs to wait for net to stop
            yield return new WaitForSeconds(0.25f);

            // start com discovery
            networkService.StartDiscovery(UserName, simStatus.ToString(), simfleet.SerialNumber);

            // A second 0.25 s pause, so the action takes at least 0.5 s before finishing.
            yield return new WaitForSeconds(0.25f);
            Finish();
        }
    }
}
