/*
 * Flags other entities of chosen tags within a security distance of the vehicle. Init takes the
 * vehicle's perception controller. Each frame asks it whether entities with any of EntityTags are
 * around, using SecurityDistance and the fixed vector. A FilteredSignalEdge filters the answer,
 * and its OnHigh event raises the infraction.
 */
using VehicleDynamics;
using System.Collections.Generic;
using Perception;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class OperatorsSecurityDistanceInfraction : InfractionMonobehaviour
    {

        /// <summary>
        /// Inspector-set distance, passed twice to the perception query.
        /// </summary>
        [SerializeField] float SecurityDistance;
        IVehicleService vehicleService;
        IVehiclePerceptionController _vehiclePerception;
        FilteredSignalEdge flankedOperatorsSecurityDistance;
        /// <summary>
        /// Fixed argument for the perception query. It is never changed.
        /// </summary>
        private Vector2 vector = new Vector2(0f, 180f);

        /// <summary>
        /// Entity tags the perception query looks for. Set in the inspector.
        /// </summary>
        public List<Tags> EntityTags;

        [Inject]
        private void Inject(IVehicleService vehicleService)
        {
            // Unlike most infractions here, injection leaves the component enabled, and the
            // _initialized check in Update does the gating.
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            _vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            flankedOperatorsSecurityDistance = new FilteredSignalEdge(0.1f, 0.1f);
            flankedOperatorsSecurityDistance.OnHigh += OnOperatorsSecurityDistanceDetected;
            _initialized = true;
        }

        private void OnOperatorsSecurityDistanceDetected()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            if (!_initialized)
                return;

            // The arguments go to the perception controller as they stand, with the distance in
            // both distance positions and 0 as the last argument.
            var insecureDistance = _vehiclePerception.HasEntitiesOfTypesAround(EntityTags, vector, SecurityDistance, SecurityDistance, 0f);
            
            flankedOperatorsSecurityDistance.Update(insecureDistance);
        }

        public override bool IsInfringing()
        {
            // False before Init builds the edge.
            return flankedOperatorsSecurityDistance != null && flankedOperatorsSecurityDistance.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                // Guarded because the edge is null until Init.
                flankedOperatorsSecurityDistance.OnHigh -= OnOperatorsSecurityDistanceDetected;
            }
            base.Dispose();
        }
    }
}
