/*
 * Replays the rotating-light animation of a vehicle: LoadDefaultData reads the vehicle instance ID
 * that the matching recorder writes first, and each Play looks up that vehicle's clone through the
 * replay service and sets its animator's Rotate bool from the recorded sample at the index. On its
 * first Play it also moves this object's rotating lights into the vehicle's light containers.
 */
using System.IO;
using UnityEngine;
using Zenject;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleRotaryLightsPlayer : ReplayBasePlayer<ReplayBoolData>
    {
        [Inject]private ISceneReplayService replayService;

        private VehicleLightsDescriptor vehicleLightsDescriptor;

        private int vehicleId;

        private bool placedLights;

        public override void InitPlayer()
        {
            vehicleLightsDescriptor = GetComponent<VehicleLightsDescriptor>();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            vehicleId = reader.ReadInt32();
        }

        protected override void DoDestroy()
        {
        }

        public override void Play( int index )
        {
            if ( !placedLights )
                PositioningRotaryLights();

            // Resolved on the first Play rather than at load, because the vehicle's controller may
            // not exist until all objects are cached; the animator comes from the vehicle's
            // children, or else from RotaryLightsAnimationSync.
            if ( ObjectUtil.IsNull( vehicle ) ) {
                vehicle = replayService.GetReplayObjectById( vehicleId );
                _animator = vehicle.GetComponentInChildren<Animator>();
                if ( ObjectUtil.IsNull( _animator ) )
                    _animator = vehicle.GetComponent<RotaryLightsAnimationSync>().RotaryLightAnimator;
            }

            ReplayBoolData currentStatus = RecordData.Get( index );
            
            if ( _animator != null )
                SetLocalAnimator( _animator.GetLayerIndex( "RotativeLight" ), currentStatus );
        }

        private Animator _animator;
        private GameObject vehicle;

        private void SetLocalAnimator( int layer, ReplayBoolData currentStatus)
        {
            _animator.SetBool( "Rotate", currentStatus.Status );
        }

        /// <summary>
        /// placedLights is set before the lookup, so positioning is attempted only once, even when
        /// the vehicle has no container descriptor; RotatingLights needs at least as many entries
        /// as there are containers, and each light is placed at its container's origin with no
        /// rotation.
        /// </summary>
        private void PositioningRotaryLights()
        {
            placedLights = true;

            SelectionRotatingLightContainerDescriptor srlcd = replayService.GetReplayObjectById(vehicleId).GetComponent<SelectionRotatingLightContainerDescriptor>();

            if(ObjectUtil.IsNotNull(srlcd))
            {
                for (int i = 0; i < srlcd.selectionRotatingLightContainers.Count; i++)
                {
                    vehicleLightsDescriptor.RotatingLights[i].transform.SetParent(srlcd.selectionRotatingLightContainers[i]);
                    vehicleLightsDescriptor.RotatingLights[i].transform.localPosition = Vector3.zero;
                    vehicleLightsDescriptor.RotatingLights[i].transform.localRotation = Quaternion.identity;
                }
            }
        }
    }
}
