/*
 * Classes que implementam esta interface são alimentadoras(!) para as classes/interfaces/etc
 * que implementam os componentes, que por sua vez alimentam(isto mesmo!) o ScreenFactory
 * que cria as telas a partir destes componentes, com base no que está no XML deste componente específico
 */

namespace TellaDor.HUD
{
    public interface IXMLScreenComponentsReader
    {
        /*
         * Método para inicialização dos drivers(que serão responsáveis pela fabricação)
         * de componentes de tela 
         */
        bool Initialize();

        /// <summary>
        /// Returns an untyped object that callers must cast.
        /// </summary>
        object ParseFile(string filename);
        string GetDefaultConfigFilePath();
        string GetMainMenuConfigFilePath();
        /// <summary>
        /// Extra configuration has its own initializer returning bool, like Initialize.
        /// </summary>
        bool InitializeExtraConfig();
    }
}
