/*
 * Copies the red, orange and green RPM range values from the vehicle's static settings into three
 * float variables. DoGetRPMInfo runs as a vehicle-ready callback, again from OnEnter, and every
 * frame when everyFrame is set.
 */
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor;
using TellaDor.Log;
using TellaDor.Services;
using Zenject;
using VehicleDynamics;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets rpm data from vehicle static info and store it in a Float Variable")]
    public class GetRPMStaticInfo : FsmStateAction
    {

        IVehicleService _vehicleService;
        IVehicle _query;
        public FsmFloat RPMRedZone;
        public FsmFloat RPMYellowZone;
        public FsmFloat RPMGreenZone;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            // The service is kept because each read goes through its StaticInfo rather than
            // through a cached copy of the values.
            _vehicleService = vehicleService;
            _vehicleService.SubscribeVehicleReady(DoGetRPMInfo);
        }

        public override void OnEnter()
        {
            DoGetRPMInfo();
            if (!everyFrame)
            {
                Finish();
            }
        }
        public override void OnUpdate()
        {
            DoGetRPMInfo();
        }
        void DoGetRPMInfo()
        {
            // The orange range from the settings is written into the RPMYellowZone variable.
            RPMRedZone.Value = _vehicleService.StaticInfo.MotorVehicle.SerializedSettings.rpmSettings.OriginRedRange;
            RPMYellowZone.Value = _vehicleService.StaticInfo.MotorVehicle.SerializedSettings.rpmSettings.OriginOrangeRange;
            RPMGreenZone.Value = _vehicleService.StaticInfo.MotorVehicle.SerializedSettings.rpmSettings.OriginGreenRange;
        }
        

    }
}
