using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Confirmación del ejercicio de un plan docente: curso, ejercicio, descripción y objetivos
    /// </summary>
    public class HDES_TeachingPlanConfirm : AbstractHComponentDescriptor
    {
        public Text courseText;
        public Text exerciseText;
        public Text descriptionText;
        public VerticalLayoutGroup gridGoals;
        public Selectable acceptSelectable;
        public Selectable cancelSelectable;
    }
}
