using TellaDor.Services;

namespace TellaDor.Services {
	/// <summary>
	/// Scenery loaded callback.
	/// It is only called when the current scene has been successfully charged.
	/// </summary>
    public delegate void SceneryLoaded();


    public enum LoadFromSource
    {
        ASSETMANAGER,
        BUNDLE
    }

    public interface IGlobalSceneryService: IGlobalService {
		LoadFromSource LoadSceneFrom{ get; }

		event SceneryLoaded OnSceneryLoaded;

		void LoadScene (string sceneName);

		void LoadSceneAdditive( string sceneName);
	}
}
