/*
 * Watches the left and right blinker values on the data bus and, each frame, raises an infraction
 * event when the perceived vehicle changes lane without the matching blinker status. Dependencies
 * arrive through Zenject in PostInject. The perception controller is taken only once the vehicle
 * service reports the main vehicle ready. The bus subscription is made either then or in OnEnter,
 * whichever finds the service ready, and a flag stops it happening twice. The two bus handlers
 * latch blinkerStatus to Left or Right; OnUpdate runs the lane-change check and then lets
 * blinkerStatus fall back to None once both blinkers have been off longer than refreshTime. OnExit
 * removes the bus handlers.
 */
using System;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor.Services;
using TellaDor.Services.TrafficModeService;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when exists a lane change")]
    public class CheckLaneChange : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send when there is a infraction.")]
        public FsmEvent sendInfractionEvent;

        private bool startCrossing;

        /// <summary>
        /// Starts at Initial, the enum's zero value; CheckBlinkerCrossing replaces Initial with the
        /// blinker it reads from the bus.
        /// </summary>
        [Tooltip("Blinker status when start crossing")]
        public BlinkerStatus blinkerInitialStatus;

        /// <summary>
        /// Blinker states
        /// </summary>
        public enum BlinkerStatus
        {
            Initial = 0,
            None = 1,
            Left = 2,
            Right = 3
        }

        private IDataBusService databus;

        private VehicleDynamics.IVehicleService vehicleService;
        private global::Perception.IVehiclePerceptionController vehiclePerception;

        private bool _activeLeftBlinkerLight;
        private bool _activeRightBlinkerLight;
        /// <summary>
        /// Last blinker seen on. The bus handlers set it and only UpdateBlinkerStatus clears it to
        /// None, so it outlives a blinker that has been off for up to refreshTime seconds.
        /// </summary>
        private BlinkerStatus blinkerStatus = BlinkerStatus.None;

        /// <summary>
        /// Seconds both blinkers must stay off before blinkerStatus returns to None.
        /// </summary>
        [Tooltip("Blinkers Status refresh time")]
        public float refreshTime = 3.5F;
        /// <summary>
        /// Time.time of the last frame on which either blinker was on; starts at zero.
        /// </summary>
        private float _CurrentStatusTime;

        /// <summary>
        /// Initializes required dependencies.
        /// </summary>
        /// <param name="_vehicleService">Injected instance of <see cref="VehicleDynamics.IVehicleService"/>.</param>
        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService _vehicleService, IDataBusService dataBusService)
        {
            vehicleService = _vehicleService;
            // onServiceReady supplies the perception controller that OnUpdate waits for, and it
            // also subscribes to the bus because it may run after OnEnter.
            vehicleService.SubscribeVehicleReady(onServiceReady);
            databus = dataBusService;
        }


        private void onServiceReady()
        {
            vehiclePerception = vehicleService.MainVehicle.PerceptionController;

            SubscribeToBus();
        }

        /// <inheritdoc/>
        public override void OnEnter()
        {
            base.OnEnter();

            // If the vehicle is already ready, the callback may have fired before this state was
            // entered, so subscribe here; otherwise the callback does it.
            if (vehicleService.IsServiceReady)
            {
                SubscribeToBus();
            }
        }

        /// <summary>
        /// True between a successful SubscribeToBus and the matching UnsubscribeToBus, so the
        /// handlers are never added or removed twice.
        /// </summary>
        private bool isSubscribedToBus = false;

        /// <summary>
        /// As we have access to the databus in the onServiceReady VehicleDynamics,
        /// we can't make sure <see cref="DataBusObject"/> are pushed at a proper time
        /// so we store our actions in <see cref="SubscribeToBus"/> method
        /// to trigger them when the onServiceReady is ready.
        /// </summary>
        private void SubscribeToBus()
        {
            // While databus is null nothing is subscribed and the flag stays false, so a later
            // call can try again.
            if (ObjectUtil.IsNotNull(databus) && !isSubscribedToBus)
			{
                databus.SubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, UpdateLeftBlinkerStatus);
                databus.SubscribeOnChangeValue(DataBusKey.RightBlinkerLights, UpdateRightBlinkerStatus);

				isSubscribedToBus = true;
			}
		}

		private void UnsubscribeToBus()
		{
			if (ObjectUtil.IsNotNull(databus) && isSubscribedToBus)
			{
				databus.UnsubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, UpdateLeftBlinkerStatus);
				databus.UnsubscribeOnChangeValue(DataBusKey.RightBlinkerLights, UpdateRightBlinkerStatus);

				isSubscribedToBus = false;
			}
		}

		/// <inheritdoc/>
		public override void OnUpdate()
        {
            // Until onServiceReady has run there is no perception controller, so neither the check
            // nor the blinker timing happens.
            if (ObjectUtil.IsNull(vehiclePerception))
            {
                return;
            }

            // The lane check reads blinkerStatus before UpdateBlinkerStatus may clear it on this
            // frame.
            CheckCorrectLaneChange();

            UpdateBlinkerStatus();
        }

		/// <inheritdoc/>
		public override void OnExit()
		{
			base.OnExit();

            UnsubscribeToBus();
        }

        private void UpdateBlinkerStatus()
        {
            // Reset status if conditions are not satisfied.
            if (!_activeLeftBlinkerLight && !_activeRightBlinkerLight)
            {
                // Example with refreshTime 3.5: the last frame with a blinker on was at t = 10; at
                // t = 13.4 the status is kept, and at t = 13.6 it becomes None.
                if (Time.time - _CurrentStatusTime > refreshTime)
                {
                    blinkerStatus = BlinkerStatus.None;
                }
            }
            else
            {
                // Save last timestamp
                _CurrentStatusTime = Time.time;
            }
        }

        private void UpdateLeftBlinkerStatus(DataBusObject dataBusObject)
        {
			if (ObjectUtil.IsNotNull(dataBusObject))
			{
                // Only a message whose Id is the left key changes the flag, and Value must hold a
                // boxed bool for the cast. A false value clears the flag but leaves blinkerStatus
                // for the timeout to reset.
                _activeLeftBlinkerLight = dataBusObject.Id.Equals(DataBusKey.LeftBlinkerLights) ? (bool) dataBusObject.Value : _activeLeftBlinkerLight;

                if (_activeLeftBlinkerLight)
                {
                    blinkerStatus = BlinkerStatus.Left;
                }
            }
		}

		private void UpdateRightBlinkerStatus(DataBusObject dataBusObject)
        {
			if (ObjectUtil.IsNotNull(dataBusObject))
			{
                // Mirrors the left handler; a later right signal overwrites Left with Right.
                _activeRightBlinkerLight = dataBusObject.Id.Equals(DataBusKey.RightBlinkerLights) ? (bool) dataBusObject.Value : _activeRightBlinkerLight;

                if (_activeRightBlinkerLight)
                {
                    blinkerStatus = BlinkerStatus.Right;
                }
            }
		}

        /// <summary>
        /// Validates if a lane-crossing started
        /// </summary>
        void CheckStartCrossing()
        {
            // Latches true once perception reports a crossing start; nothing here sets it back to
            // false.
            if (vehiclePerception.startCrossing && !startCrossing)
            {
                startCrossing = true;
            }
        }

        /// <summary>
        /// Validates which blinker is on while crossing.
        /// </summary>
        void CheckBlinkerCrossing()
        {
            // The reads happen only while the value is Initial; once Right, Left or None is
            // stored, later calls change nothing. Right is read first, so with both blinkers on
            // the result is Right, and a missing bus entry is treated like a blinker that is off.
            if (blinkerInitialStatus == BlinkerStatus.Initial)
            {
                // Validate right blinker
                if (databus.TryRead(DataBusKey.RightBlinkerLights, out DataBusObject busObject))
                {
                    if ((bool) busObject.Value)
                    {
                        blinkerInitialStatus = BlinkerStatus.Right;
                        return;
                    }
                }

                // Validate left blinker
                if (databus.TryRead(DataBusKey.LeftBlinkerLights, out busObject))
                {
                    if ((bool) busObject.Value)
                    {
                        blinkerInitialStatus = BlinkerStatus.Left;
                        return;
                    }
                }

                // If there's no blinker light activated
                blinkerInitialStatus = BlinkerStatus.None;
            }
        }

        void CheckCorrectLaneChange()
        {
            if (vehiclePerception.changeToLeftLane)
            {
                // The first clause already requires None, so the event fires whenever
                // blinkerStatus is anything but Left. Right or None sends it, and Left lets the
                // change pass.
                if ((!_activeLeftBlinkerLight && blinkerStatus == BlinkerStatus.None) || blinkerStatus != BlinkerStatus.Left)
                {
                    Fsm.Event(eventTarget, sendInfractionEvent);
                    // Returning here keeps it to one infraction per frame, even if perception
                    // flags both directions.
                    return;
                }
            }

            if (vehiclePerception.changeToRightLane)
            {
                // Same rule for the right: any blinkerStatus other than Right sends the event.
                if ((!_activeRightBlinkerLight && blinkerStatus == BlinkerStatus.None) || blinkerStatus != BlinkerStatus.Right)
                {
                    Fsm.Event(eventTarget, sendInfractionEvent);
                }
            }
        }
    }
}
