/*
 * Points to the vertical layout holding free practice options, plus its accept and cancel buttons.
 */
namespace TellaDor.HUD
{
    using UnityEngine;
    using UnityEngine.UI;

    public class HDES_FreePracticeMenu : AbstractHComponentDescriptor
    {
        public VerticalLayoutGroup GridGameObject;
        public Selectable AcceptButton;
        public Selectable CancelButton;
    }
}
