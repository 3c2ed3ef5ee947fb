namespace TellaDor.Services
{
    /// <summary>
    /// A target that the driver must keep between a minimum and a maximum value (a pedal position, a speed, an rpm ...).
    /// </summary>
    public class RangeTargetValue : ITargetValue
    {
        public float MinValue { get; private set; }
        public float MaxValue { get; private set; }

        public RangeTargetValue(float minValue, float maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }
    }
}
