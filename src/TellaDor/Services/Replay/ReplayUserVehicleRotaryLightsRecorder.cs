/*
 * Records whether a vehicle's rotary-light animator has its Rotate bool set. Init waits for the
 * lights controller, then DefaultData writes the vehicle's instance ID as the stream's first value
 * and finds the animator; after that HasToRecord compares the live value with the last written
 * one, and DoRecord writes one bool when it has changed.
 */
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.Services.Registry;
using System.Linq;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleRotaryLightsRecorder : ReplayBaseRecorder
    {
        [Inject]
        private IVehicleLightsController _vehicleLights;

        private VehicleLightsDescriptor _vehicleLightsDescriptor;
        private Animator _animator;

        private ReplayBoolData data;
        private ReplayBoolData currentData;

        public override RecorderID ID
        {
            get { return RecorderID.USERVEHICLE_ROTARYLIGHTS; }
        }

        protected override void Init()
        {
            Status = RecordStatus.NotReady;

            _vehicleLightsDescriptor = GetComponent<VehicleLightsDescriptor>();

            // Both samples start false because _animator is still null here; it is assigned only
            // in DefaultData.
            data = CurrentStatus();

            currentData = CurrentStatus();

            if ( _vehicleLights.IsReady )
                DefaultData();
            else
                _vehicleLights.OnReady += OnVehicleLightsReady;
        }

        private ReplayBoolData CurrentStatus()
        {
            if (ObjectUtil.IsNull(_animator))
            {
                return new ReplayBoolData( false );
            }
            else
            {
                return new ReplayBoolData( _animator.GetBool( "Rotate" ) );
            }
        }

        private void OnVehicleLightsReady()
        {
            // Unsubscribes first so the instance ID is written only once.
            _vehicleLights.OnReady -= OnVehicleLightsReady;
            DefaultData();
        }

        private void DefaultData()
        {
            int currentVehicleInstanceId = _vehicleLightsDescriptor.Vehicle.GetComponent<RegistrableIdentity>().InstanceID;
            Writer.Write(currentVehicleInstanceId);

            _animator = _vehicleLightsDescriptor.Vehicle.gameObject.GetComponentInChildren<Animator>();

            if(ObjectUtil.IsNull(_animator))
            {
                _animator = _vehicleLightsDescriptor.Vehicle.gameObject.GetComponent<RotaryLightsAnimationSync>().RotaryLightAnimator;
            }

            Status = RecordStatus.Ready;
        }

        /// <summary>
        /// Empty because DefaultData already writes the instance ID once the lights controller is
        /// ready.
        /// </summary>
        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            // Stores the sample as the new baseline, so the next HasToRecord compares against it.
            data = currentData;
            data.Write( Writer );
        }

        protected override bool HasToRecord()
        {
            currentData = CurrentStatus();

            return !data.Status.Equals(currentData.Status);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<VehicleLightsDescriptor>()) && GetComponent<VehicleLightsDescriptor>().RotatingLights.Any();
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();

            // Rate 8 puts this recorder in the group that ReplayRecordController runs only on
            // indices IsMultipleOf accepts for 8.
            Rate = 8;
        }
    }
}
