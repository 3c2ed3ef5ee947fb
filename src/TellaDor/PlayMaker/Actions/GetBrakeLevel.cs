/*
 * Copies the float stored on the data bus under the BrakePedal key into the BrakeLevel variable.
 * OnEnter reads once and finishes unless everyFrame is set, after which OnUpdate rereads every
 * frame.
 */
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using Zenject;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics.BlackBoxDiagnostics;
using TellaDor;
using VehicleDynamics;
using VehicleDynamics.Breakdown.Configuration;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets brake pression level and store it in a Float Variable")]
    public class GetBrakeLevel : FsmStateAction
    {

        private IDataBusService busService;
        public FsmFloat BrakeLevel;


        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IDataBusService busService)
        {
            this.busService = busService;
        }

        public override void OnEnter()
        {

            DoGetBrakeLevel();

            if (!everyFrame)
            {
                Finish();
            }

        }

        public override void OnUpdate()
        {
            DoGetBrakeLevel();
        }

        void DoGetBrakeLevel()
        {
            // Skipped while the bus is missing or not ready, so BrakeLevel keeps its previous
            // value until the first successful read.
            if (ObjectUtil.IsNotNull(busService) && busService.IsServiceReady)
            {
                BrakeLevel.Value = busService.Read<float>(DataBusKey.BrakePedal);
            }
        }

    }

}
