using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Screen data of the exercise confirmation screen: the exercise and the parameters it will run with.
    /// </summary>
    public class HUDExerciseConfirmScreenData : ScriptableObject
    {
        public IExerciseConfiguration ExerciseConfiguration;
        public Dictionary<string, string> Params;
    }
}
