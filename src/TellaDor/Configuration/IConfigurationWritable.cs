using TellaDor.Services;

namespace TellaDor.Configuration
{
    ///Nota: Como isto do writter,via Xml, já está sendo usado em pelo menos 2
    //       lugares no código, achei que seria interessante deixar isto padronizado com 
    //       uma interface
    public interface IConfigurationWritable
    {
        /// <summary>
        /// Takes an IService alongside the settings, unlike IConfigurationSettingsWritter.Write.
        /// </summary>
        void Write(IService service, IConfigurationSettings settings);
    }
}
