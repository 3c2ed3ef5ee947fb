using System;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Datos de un curso del plan docente tal como los muestra su botón (HButtonCourseAction) y los publica al
    /// seleccionarlo.
    /// </summary>
    [Serializable]
    public class CourseInfo
    {
        public string ID;
        public Text Name;
        public string Description;
        public Exercises.Exercise[] Exercises;
    }
}
