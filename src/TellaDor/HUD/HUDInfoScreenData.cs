using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Screen data of the information screen: where it is shown, with or without background, and the
    /// statistics and results of the exercise it shows.
    /// </summary>
    public class HUDInfoScreenData : ScriptableObject
    {
        public bool background;
        public float position;
        public HUDExcerciseStatisticsScreenData statsScreenData;
        public ExerciseResult exerciseResults;
    }
}
