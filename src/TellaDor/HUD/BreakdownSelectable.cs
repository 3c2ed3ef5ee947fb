using System;
using TrainingManager;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;

namespace TellaDor.HUD
{
    /// <summary>
    /// Stores a selectable and the breakdown it represents
    /// </summary>
    [Serializable]
    public struct BreakdownSelectable
    {
        /// <summary>
        /// Being a struct, it is copied on assignment; edit entries in place through the array
        /// index.
        /// </summary>
        [SerializeField]
        public Selectable component;
        [SerializeField]
        public VehicleDynamics.Breakdown.Id id;
    }
}
