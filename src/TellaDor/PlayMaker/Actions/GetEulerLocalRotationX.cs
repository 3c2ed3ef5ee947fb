/*
 * Publishes the vehicle's X rotation from its sensor component as two floats, a raw value and a
 * normalized one. PostInject keeps the vehicle service and subscribes OnVehicleReady, which
 * fetches the sensor from the main vehicle's dynamics. Until that callback runs, the sensor is
 * null. OnEnter reads once and finishes unless everyFrame is set, and OnUpdate then reads each
 * frame.
 */
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor;
using TellaDor.Log;
using TellaDor.Services;
using UnityEngine;
using Zenject;
using VehicleDynamics;
using VehicleDynamics.Sensor;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Check the slope in degrees where the vehicle is positioned")]
    public class GetEulerLocalRotationX : FsmStateAction
    {


        VehicleDynamics.IVehicleService vehicleService;
        VehicleDynamics.Sensor.ISensorController vehicleSensor;
        [Tooltip("Over 0 is Downhill. Under 0 is Uphill")]
        public FsmFloat eulerRotationX;
        [Tooltip("Over 0 is Downhill. Under 0 is Uphill")]
        public FsmFloat eulerRotationXNormalized;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;


        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }


        private void OnVehicleReady()
        {
            // Resolves the sensor once the vehicle is ready. The read step guards against a null
            // result.
            vehicleSensor = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.Sensor.ISensorController>();
        }

        public override void OnEnter()
        {

            base.OnEnter();
            DoGetEulerRotationX();

            if (!everyFrame)
            {
                Finish();
            }

        }

        public override void OnUpdate()
        {
            DoGetEulerRotationX();
        }

        private void DoGetEulerRotationX()
        {
            // Both outputs are left unchanged while the service is not ready or no sensor was
            // found.
            if (vehicleService.IsServiceReady && ObjectUtil.IsNotNull(vehicleSensor))
            {
                eulerRotationX.Value = vehicleSensor.RotationRaw.x;
                eulerRotationXNormalized.Value = vehicleSensor.RotationNormalized.x;
            }

        }

    }
}
