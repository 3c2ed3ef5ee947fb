namespace TellaDor.Services.FrameRateService
{
    /// <summary>
    /// Added priorities for release of objects recycled by Manager.
    /// </summary>
    public enum Priority
    {
        /// <summary>
        /// Implicit values 0 to 3 rise with priority, so HIGH &gt; LOW holds. Insert new levels in
        /// order.
        /// </summary>
        LOW,
        MID_LOW,
        MID_HIGH,
        HIGH
    }
}
