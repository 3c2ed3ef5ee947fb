/*
 * Points to the layout group listing teaching plan exercises and its back button.
 */
namespace TellaDor.HUD
{
    using UnityEngine;
    using UnityEngine.UI;

    public class HDES_ExercisesTeachingPlan : AbstractHComponentDescriptor
    {
        public VerticalLayoutGroup GridGameObject;
        public Selectable BackButton;
    }
}
