using System;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Datos de un ejercicio del plan docente tal como los muestra su botón (HButtonExerciseAction): nombre, tipo y
    /// calificación (aprobado / no aprobado).
    /// </summary>
    [Serializable]
    public class ExerciseInfo
    {
        public string ID;
        public Text Name;
        public string Description;
        public Image Type;
        public Image PassedCalification;
        public Image NoPassedCalification;
    }
}
