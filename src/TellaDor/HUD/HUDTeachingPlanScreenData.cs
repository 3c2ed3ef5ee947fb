using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Screen data of the teaching plan confirmation screen: the course chosen (with its exercises).
    /// </summary>
    public class HUDTeachingPlanScreenData : ScriptableObject
    {
        public Course course = new Course();
    }
}
