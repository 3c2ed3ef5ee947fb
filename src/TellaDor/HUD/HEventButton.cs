using UnityEngine.EventSystems;

namespace TellaDor.HUD
{
    /// <summary>
    /// Botón del HUD que, al pulsarlo (clic o submit), publica su pulsación en el IEventHUB (el propio botón como
    /// mensaje) para quien controle el panel.
    /// </summary>
    public class HEventButton : HWidget, IPointerClickHandler, ISubmitHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            eventHUB.Publish(this);
        }

        public void OnSubmit(BaseEventData eventData)
        {
            eventHUB.Publish(this);
        }

        public override void ApplyData(object data)
        {
        }

        public override void RefreshData(object data)
        {
        }
    }
}
