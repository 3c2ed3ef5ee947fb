/*
 * Maps engine RPM and vehicle speed onto audio parameters every update and runs the engine sound
 * lifecycle: a key-in sound while igniting, a running sound plus a retarder event once the engine
 * works, and either a stall or a stop sound when it quits. Vehicle modules are fetched only after
 * the vehicle service reports ready, and UpdateManager reads them without null checks, so it
 * relies on that callback having run. Each PlayingAudioId field doubles as a flag: null means not
 * playing, so starts are guarded and stops in the update loop null the field. The retarder audio
 * state comes from both a per-frame pedal check and a data bus subscription.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;


namespace TellaDor.Services.Audio.Managers
{
    /// <summary>
    /// Truck ignition audio manager. This class play ignition audio events and manage
    /// ignition and engine states.
    /// </summary>
    public class TruckIgnitionAudioManager : BaseAudioManager
    {
        [Inject]
        private IVehicleService vehicleService;

        [Inject]
        private IDataBusService _databus;

        /// <summary>
        /// Minimum engine RPM
        /// </summary>
        public int minRPM = 550;

        /// <summary>
        /// Maximum engine RPM
        /// </summary>
        public int maxRPM = 2500;

        /// <summary>
        /// Read in onServiceReady to swap in the 4x4 events and in every update to also feed the
        /// RPM_4x4 parameter, so changing it after ready only affects the parameter.
        /// </summary>
        public bool isVan = false;

        /// <summary>
        /// Ignition sound events, replaced by the van ones when needed
        /// </summary>
        private AudioID ignitionOnEvent = AudioConstants.Event.Motor_On;
        private AudioID ignitionInEvent = AudioConstants.Event.Motor_In;
        private AudioID ignitionOffEvent = AudioConstants.Event.Motor_Off;

        /// <summary>
        /// Vehicle service interface
        /// </summary>
        private IVehicle vehicleQuery = null;

        /// <summary>
        /// Vehicle engine module
        /// </summary>
        private IEngine engine = null;

        /// <summary>
        /// Vehicle ignition module
        /// </summary>
        private IIgnitionController ignitionController = null;

        /// <summary>
        /// Vehicle retarder module
        /// </summary>
        private IRetarderController retarder;

        /// <summary>
        /// Reference to the vehicle input module
        /// </summary>
        private IVehicleInput input = null;

        private float throttle;

        private float clutch;

        private int gear;

        private IGearbox gearboxController = null;


        /// <summary>
        /// Audio event for sounds to be played when the engine starts
        /// </summary>
        private PlayingAudioId IgnitionIn = null;


        /// <summary>
        /// Audio event for sounds to be played when the engine is running
        /// </summary>
        private PlayingAudioId IgnitionOn = null;


        /// <summary>
        /// Audio event for sounds to be played when the engine is stopped
        /// </summary>
        private PlayingAudioId IgnitionOff = null;

        /// <summary>
        /// Audio event for the retarder sounds
        /// </summary>
        private PlayingAudioId Retarder = null;


        /// <summary>
        /// Audio event for sounds to be played when the engine is stoped by stall
        /// </summary>
        private PlayingAudioId Stall = null;

        protected override void InitManager()
        {
            base.InitManager();
            // Module lookups wait for this callback; until it fires, the module fields stay null.
            vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        private void onServiceReady()
        {
            vehicleQuery = vehicleService.MainVehicle.Dynamics;

            engine = vehicleQuery.GetInteriorComponent<IEngine>();

            ignitionController = vehicleQuery.GetInteriorComponent<IIgnitionController>();

            // Retarder lever changes arrive here as well as through the per-frame check in
            // UpdateManager.
            _databus.SubscribeOnChangeValue(DataBusKey.Retarder, ChangeRetarder);

            input = vehicleQuery.GetInteriorComponent<IVehicleInput>();

            gearboxController = vehicleQuery.GetInteriorComponent<IGearbox>();

            retarder = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IRetarderController>();

            // Sets a known starting state: retarder position 0 and tunnel out.
            SetState(AudioConstants.State.Retarder_Position0);

            SetState(AudioConstants.State.Tunnel_Out);

            if (isVan == true)
            {
                ignitionOnEvent = AudioConstants.Event.Motor_On_4x4;
                ignitionInEvent = AudioConstants.Event.Motor_In_4x4;
                ignitionOffEvent = AudioConstants.Event.Motor_Off_4x4;
            }
        }

        protected override void UpdateManager()
        {
            // Engine RPM goes to Scale with minRPM and maxRPM as input bounds and 0–100 as output;
            // the van parameter uses the same bounds with 0–1 as output.
            SetValue(AudioConstants.Parameters.Rpm, MathUtils.Scale(engine.Rpm(), minRPM, maxRPM, 0, 100));

            if (isVan == true)
            {
                SetValue(AudioConstants.Parameters.RPM_4x4, MathUtils.Scale(engine.Rpm(), minRPM, maxRPM, 0, 1));
            }

            // Absolute value so reversing counts the same as driving forward; 130 km/h is the
            // upper input bound for the 0–1 velocity parameter.
            float speed = MathUtils.Scale(Mathf.Abs(vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour()), 0, 130, 0, 1);
            SetValue(AudioConstants.Parameters.Velocity, speed, vehicleService.MainVehicle.Model3D);

            if (engine.IsWorking() == true)
            {
                // A restart while the stop sound still plays cuts that sound off.
                if (ObjectUtil.IsNotNull(IgnitionOff))
                {
                    StopEvent(IgnitionOff, true);
                    IgnitionOff = null;
                }

                // The null check makes the running sound and the retarder event start once per
                // engine start rather than every frame; clearing Stall re-arms the stall sound for
                // the next stall.
                if (ObjectUtil.IsNull(IgnitionOn))
                {
                    if (ObjectUtil.IsNull(Retarder))
                    {
                        Retarder = PlayEvent(AudioConstants.Event.Retarder_On, vehicleService.MainVehicle.Model3D);
                    }
                    IgnitionOn = PlayEvent(ignitionOnEvent, vehicleService.MainVehicle.Model3D);
                    Stall = null;
                }

                // Retarder audio is forced to position 0 whenever the driver is on the throttle,
                // in gear 0 or pressing the clutch; e.g. throttle 0.05, gear 3 and clutch 0.2 pass
                // all three tests, so the real retarder level is used.
                if (retarder != null)
                {
                    throttle = input.Throttle();
                    clutch = input.ClutchPedal();
                    gear = gearboxController.Gear();

                    if (throttle > 0.1f || gear == 0 || clutch > 0.5f)
                    {
                        SetState(AudioConstants.State.Retarder_Position0);
                    }
                    else
                    {
                        SetRetarder(retarder.RealRetarderLevel);
                    }
                }
            }
            else
            {
                // On a stall the running sound is stopped and nulled here, so the stop-sound block
                // below is skipped and only the stall sound plays.
                if (engine.IsStalled() == true && ObjectUtil.IsNotNull(IgnitionOn))
                {
                    StopEvent(IgnitionOn, true);
                    IgnitionOn = null;

                    if (ObjectUtil.IsNull(Stall))
                    {
                        Stall = PlayEvent(AudioConstants.Event.Motor_Out, vehicleService.MainVehicle.Model3D);
                    }
                }

                // Reached when the engine stopped without stalling: play the off sound once, stop
                // the running sound and reset the retarder state.
                if (ObjectUtil.IsNotNull(IgnitionOn))
                {
                    if (ObjectUtil.IsNull(IgnitionOff))
                    {
                        IgnitionOff = PlayEvent(ignitionOffEvent, vehicleService.MainVehicle.Model3D);
                    }
                    StopEvent(IgnitionOn, true);
                    IgnitionOn = null;

                    SetState(AudioConstants.State.Retarder_Position0);
                }
            }

            // The key-in sound plays only while the controller is igniting and the running sound
            // has not yet started; it is stopped as soon as either changes.
            if (ignitionController.Status == IgnitionState.Ignite && ObjectUtil.IsNull(IgnitionOn))
            {
                if (ObjectUtil.IsNull(IgnitionIn))
                {
                    IgnitionIn = PlayEvent(ignitionInEvent, vehicleService.MainVehicle.Model3D);
                }
            }
            else if (ObjectUtil.IsNotNull(IgnitionIn))
            {
                StopEvent(IgnitionIn, true);
                IgnitionIn = null;
            }
        }

        /// <summary>
        /// Data bus callback; while the running sound is not active the bus value is ignored and
        /// position 0 forced, otherwise the value is cast to int.
        /// </summary>
        private void ChangeRetarder(DataBusObject obj)
        {
            if (ObjectUtil.IsNull(IgnitionOn))
            {
                SetState(AudioConstants.State.Retarder_Position0);
            }
            else
            {
                SetRetarder((int)obj.Value);
            }
        }

        /// <summary>
        /// Levels 0 to 4 map one-to-one; any other value, e.g. 7 or -1, falls to the default and
        /// selects position 5.
        /// </summary>
        private void SetRetarder(int value)
        {
            switch (value)
            {
                case 0: SetState(AudioConstants.State.Retarder_Position0); break;
                case 1: SetState(AudioConstants.State.Retarder_Position1); break;
                case 2: SetState(AudioConstants.State.Retarder_Position2); break;
                case 3: SetState(AudioConstants.State.Retarder_Position3); break;
                case 4: SetState(AudioConstants.State.Retarder_Position4); break;
                default: SetState(AudioConstants.State.Retarder_Position5); break;
            }
        }

        /// <summary>
        /// Stops the running and key-in sounds when the manager ends.
        /// </summary>
        protected override void FinalizeManager()
        {
            StopEvent(ref IgnitionOn, true);
            StopEvent(ref IgnitionIn, true);
        }
    }
}
