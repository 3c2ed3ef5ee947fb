namespace VehicleDynamics.Input
{
    /// <summary>
    /// Tells short presses from long presses of a button, given each frame the time it has been held (zero when
    /// released): a short-time pulse on the release of a press shorter than the long time, a long-time pulse when the
    /// press reaches the long time, and long time for as long as the press goes on after that.
    /// </summary>
    public class SignalTime
    {
        private readonly float longTime;
        private float lastTime;

        public bool IsShortTimePulse { get; private set; }

        public bool IsLongTimePulse { get; private set; }

        public bool IsLongTime { get; private set; }

        public SignalTime(float longTime)
        {
            this.longTime = longTime;
        }

        public void SetSignalTime(float time)
        {
            IsShortTimePulse = time <= 0 && lastTime > 0 && lastTime < longTime;
            IsLongTimePulse = time >= longTime && lastTime < longTime;
            IsLongTime = time >= longTime;
            lastTime = time;
        }
    }
}
