using System;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Weather;

namespace TellaDor.HUD
{
    /// <summary>
    /// Stores a selectable and the weather it represents
    /// </summary>
    [Serializable]
    public struct EnvironmentSelectable
    {
        /// <summary>
        /// Copied on assignment like BreakdownSelectable; pairs one UI Selectable with one weather
        /// value.
        /// </summary>
        [SerializeField]
        public Selectable component;
        [SerializeField]
        public TellaDor.Services.EnvironmentService.EnvironmentParams.TWeather weather;
    }
}
