/*
 * Reads the float on the data bus under the ClutchPedal key into ClutchLevel, once on entry or
 * every frame when everyFrame is set.
 */
using HutongGames.PlayMaker;
using Zenject;
using TellaDor.Services;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets clutch pression level and store it in a Float Variable")]
    public class GetClutchLevel : FsmStateAction
    {

        private IDataBusService busService;
        public FsmFloat ClutchLevel;


        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IDataBusService busService)
        {
            this.busService = busService;
        }

        public override void OnEnter()
        {

            DoGetClutchLevel();

            if (!everyFrame)
            {
                Finish();
            }

        }

        public override void OnUpdate()
        {
            DoGetClutchLevel();
        }

        void DoGetClutchLevel()
        {
            // No read happens while the bus is absent or not ready, and ClutchLevel then holds its
            // last value.
            if (ObjectUtil.IsNotNull(busService) && busService.IsServiceReady)
            {
                ClutchLevel.Value = busService.Read<float>(DataBusKey.ClutchPedal);
            }
        }

    }
}
