using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Confirmación de los parámetros de un ejercicio: escenario/ambiente y vehículo
    /// </summary>
    public class HDES_ExerciseConfirm : AbstractHComponentDescriptor
    {
        public VerticalLayoutGroup gridScenaryParameters;
        public VerticalLayoutGroup gridVehicleParameters;
        public GameObject acceptButton;
        public GameObject cancelButton;
    }
}
