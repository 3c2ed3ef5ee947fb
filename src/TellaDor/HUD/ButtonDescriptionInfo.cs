using System;

namespace TellaDor.HUD
{
    /// <summary>
    /// Descripción que un botón de control publica al seleccionarse: claves de locución del título y la descripción y
    /// nombres de los sprites del panel de descripción.
    /// </summary>
    [Serializable]
    public class ButtonDescriptionInfo
    {
        public string Title;
        public string Description;
        public string Icon;
        public string MiniIcon;
        public string HeadBackground;
        public string TitleSeparator;
        public string FootBackground;
    }
}
