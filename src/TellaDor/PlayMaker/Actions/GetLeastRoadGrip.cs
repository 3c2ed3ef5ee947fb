/*
 * Finds the lowest grip among the vehicle's wheels and writes it to LeastRoadGrip, starting from 1
 * as the upper bound. The vehicle dynamics are captured when the vehicle is ready, and before that
 * no value is written.
 */
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using Zenject;
using VehicleDynamics;
using VehicleDynamics.Components;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets the least of the road grips and store it in a Float Variable")]
    public class GetLeastRoadGrip : FsmStateAction
    {

        private IVehicle query;
        public FsmFloat LeastRoadGrip;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(() => query = vehicleService.MainVehicle.Dynamics);
        }

        public override void OnEnter()
        {
            DoGetGrip();
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetGrip();
        }

        void DoGetGrip()
        {
            // Example: wheels with grips 0.8 and 0.5 plus an airborne wheel give min(1, 0.8, 0.5,
            // 1) = 0.5. A vehicle with no wheels reports 1, and no value above 1 can ever be
            // reported.
            float grip = 1f;

            if (ObjectUtil.IsNull(query)) return;

            foreach (IWheelState wheel in query.Wheels.WheelStates())
            {
                // Airborne wheels, and wheels with no ground material, count as grip 1 so they
                // never lower the result.
                float wheelGrip = 1f;
                if (ObjectUtil.IsNotNull(wheel.groundMaterial) && wheel.grounded)
                    wheelGrip = wheel.groundMaterial.grip;

                grip = wheelGrip < grip ? wheelGrip : grip;
            }

            LeastRoadGrip.Value = grip;

        }
    }

}
