namespace TellaDor.HUD
{
    /// <summary>
    ///     Panel con elementos con los Led RPM
    /// </summary>
    public class HDES_TP_LedRPM : AbstractHComponentDescriptor
    {
        /// <summary>
        /// LedTachometer que tiene el NumberRPM y el RPM lado a lado.
        /// </summary>
        public LedLoeaderTachometer Tachometer;

        /// <summary>
        /// Para poder empezar la animacion en el RPM que uno se desee.
        /// </summary>
        public int startNumberRPMAnimation;
    }
}
