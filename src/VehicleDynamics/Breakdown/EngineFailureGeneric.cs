/*
 * Stops the engine by blocking its fuel flow while broken and unblocking it on repair, using the
 * engine component looked up in Setup.
 */
using System;
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class EngineFailureGeneric : global::VehicleDynamics.Breakdown.Breakdown
    {
        [SerializeField, Range(0, 5)]
        private float _breakdownRestoreTime;
        
        private IEngine _engine;
        
        public override Id Id => Id.EngineFailure;
        public override string Locution => "Locution_0050";

        public override void Setup(IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);
            _engine = vehicle.GetInteriorComponent<IEngine>();
        }
        
        public override void Break()
        {
            _engine.BlockFuelFlow(true);
            base.Break();
        }

        public override void Repair()
        {
            // Repair unblocks without checking the broken state, so calling it on a working engine
            // just leaves fuel flowing.
            _engine.BlockFuelFlow(false);
            base.Repair();
        }
    }
}
