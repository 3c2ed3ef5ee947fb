/*
 * Persists a whole settings collection in one Write call.
 */
namespace TellaDor.Configuration
{
    public interface IConfigurationSettingsWritter
    {
        void Write(IConfigurationSettings configurationSettings);
    }
}
