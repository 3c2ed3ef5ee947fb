/*
 * Declares the scene load sources, and a global service that loads scenes normally or additively
 * and raises a loaded event.
 */
using TellaDor.Services;

namespace TellaDor.Services {


    public enum LoadFromSource
    {
        ASSETMANAGER,
        Bundle
    }

    public interface IGlobalSceneryService: IGlobalService {
		LoadFromSource LoadSceneFrom{ get; }

		event SceneryLoaded OnSceneryLoaded;

		void LoadScene (string sceneName);

		void LoadSceneAdditive( string sceneName);
	}
}
