using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Barra deslizante del HUD: muestra el valor (float) que se le aplica.
    /// </summary>
    public class HSlider : HWidget
    {
        public Slider slider;

        public override void ApplyData(object data)
        {
            slider.value = (float)data;
        }

        public override void RefreshData(object data)
        {
            ApplyData(data);
        }
    }
}
