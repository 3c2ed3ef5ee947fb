using System;
using TellaDor.Configuration;
using UnityEngine.Events;

namespace TrainingManager.UI
{
    /// <summary> A value of an exercise parameter was selected (or unselected) </summary>
    [Serializable]
    public class ExerciseParameterEvent : UnityEvent<ExerciseParamValue, bool>
    {
    }
}
