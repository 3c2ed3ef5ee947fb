/*
 * Mirrors a bool published on the data bus under the BreakDoor key into DoorsOpen, driven by
 * change callbacks rather than by polling. PostInject hooks OnServiceReady when the bus is not yet
 * ready, so subscription can happen later. OnEnter subscribes when it can, and OnExit removes the
 * subscription. The shared registered flag keeps the handler subscribed at most once and
 * unsubscribes it only if it was added.
 */
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using Zenject;
using UnityEngine;
using TellaDor;
using static VehicleDynamics.Trailer;
using TellaDor.Log;
using TellaDor.Services;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Check if truck-bus-minibus doors are open ir not")]
    public class AreTrailerOpenDoors : FsmStateAction
    {

        public FsmBool DoorsOpen;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        IDataBusService databus;
        bool registered = false;

        [Inject]
        public void PostInject(IDataBusService dataBusService)
        {
            databus = dataBusService;
            if (!databus.IsServiceReady)
                databus.OnServiceReady += OnServiceReady;
        }


        public override void OnEnter()
        {

            base.OnEnter();
            RegisterChangedValue();
        }


        void IsBreakDoor(DataBusObject data)
        {
            // Values that are not bool are ignored, leaving DoorsOpen unchanged.
            if (data.Value is bool)
                DoorsOpen.Value = (bool)data.Value;
        }
        public override void OnExit()
        {
            base.OnExit();

            if (registered)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.BreakDoor, IsBreakDoor);
                registered = false;
            }
        }

        void OnServiceReady(TellaDor.Services.IService service)
        {
            RegisterChangedValue();
        }
        void RegisterChangedValue()
        {
            // Both OnEnter and the ready callback reach this point, so the flag check stops a
            // second subscription when both fire.
            if (databus.IsServiceReady && !registered)
            {
                registered = true;
                databus.SubscribeOnChangeValue(DataBusKey.BreakDoor, IsBreakDoor);
            }
        }


    }
}
