using System;
using UnityEngine.Events;

namespace TrainingManager.UI
{
    /// <summary> A toggle of the group changed </summary>
    [Serializable]
    public class ToggleGroupEvent : UnityEvent<ToggleGroupController>
    {
    }
}
