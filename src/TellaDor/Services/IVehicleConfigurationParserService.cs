namespace TellaDor.Services
{
    /// <summary>
    /// Scene service that parses the vehicle configuration of the exercise before the vehicles are created.
    /// </summary>
    public interface IVehicleConfigurationParserService : ISceneService
    {
    }
}
