using System;
using UnityEngine.Events;

namespace TrainingManager.UI
{
    /// <summary> A toggle of the advanced vehicle configuration changed </summary>
    [Serializable]
    public class AdvancedConfigEvent : UnityEvent<AdvancedVehicleConfig>
    {
    }
}
