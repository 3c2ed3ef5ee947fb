using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Screen data of the exercise statistics screen.
    /// </summary>
    public class HUDExcerciseStatisticsScreenData : ScriptableObject
    {
        public Dictionary<string, string> Stats;
    }
}
