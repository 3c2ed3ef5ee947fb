/*
 * Reports whether the fifth wheel is uncoupled, but only for a non-bus vehicle that has trailers;
 * every other case writes false. OnVehicleReady captures the vehicle dynamics and their
 * fifth-wheel component. Each read rechecks the bus flag and the trailer state from the vehicle
 * service. OnEnter reads once and finishes unless everyFrame is set.
 */
using HutongGames.PlayMaker;
using TellaDor;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Get if the fifth wheel is open")]
    public class IsFifthWheelOpen : FsmStateAction
    {
        public FsmBool FifthWheelOpen;
        
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;
        VehicleDynamics.IVehicleService vehicleService;
        IVehicle query;
        IFifthWheel fifthWheel;


        /// <summary>
        /// Overwritten on each read that has a vehicle before it is used, so its starting value
        /// never reaches the result.
        /// </summary>
        bool isbus = true;

        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        void OnVehicleReady()
        {
            query = vehicleService.MainVehicle.Dynamics;
            fifthWheel = query.GetInteriorComponent<IFifthWheel>();
        }

        public override void OnEnter()
        {

            base.OnEnter();
            GetFifthWheelOpen();

            if (!everyFrame)
            {
                Finish();
            }

        }

        public override void OnUpdate()
        {
            GetFifthWheelOpen();
        }

        void GetFifthWheelOpen()
        {
            if (ObjectUtil.IsNotNull(query))
            {
                isbus = vehicleService.StaticInfo.IsBus();
                if (vehicleService.HasTrailers && !isbus)
                {
                    // Open means not coupled: with trailers on a non-bus, IsCoupled false gives
                    // true.
                    FifthWheelOpen.Value = !fifthWheel.IsCoupled;
                }
                else
                {
                    FifthWheelOpen.Value = false;
                }
            }
            else
            {
                FifthWheelOpen.Value = false;
            }
        }

    }

}
