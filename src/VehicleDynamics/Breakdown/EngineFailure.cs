using System;
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    /// <summary>
    /// Engine failure id and locution, with no behaviour beyond the base.
    /// </summary>
    [System.Serializable]
    public class EngineFailure : global::VehicleDynamics.Breakdown.Breakdown
    {
        public override Id Id => Id.EngineFailure;
        public override string Locution => "Locution_0050";
    
    }
}
