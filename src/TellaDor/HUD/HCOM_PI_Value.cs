using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Botón de valor del panel del instructor: al pulsarlo (clic o submit) avisa a la categoría que lo contiene con
    /// su Selectable.
    /// </summary>
    public class HCOM_PI_Value : AbstractHComponent, IPointerClickHandler, ISubmitHandler
    {
        public event Action<Selectable> OnClickPIButton;

        public override void ShowComponent(object screenData)
        {
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Click();
        }

        public void OnSubmit(BaseEventData eventData)
        {
            Click();
        }

        private void Click()
        {
            Selectable selectable = GetComponent<Selectable>();
            if (selectable != null && selectable.interactable && OnClickPIButton != null)
            {
                OnClickPIButton(selectable);
            }
        }
    }
}
