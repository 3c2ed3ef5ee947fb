namespace TellaDor.Services
{
    /// <summary>
    /// A target that the driver must keep (a pedal position, a speed, an rpm ...), set on the driver target service.
    /// </summary>
    public interface ITargetValue
    {
    }
}
