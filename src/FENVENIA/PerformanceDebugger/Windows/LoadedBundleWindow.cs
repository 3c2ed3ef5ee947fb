/*
 * Shows the names of the asset bundles that the injected IBundleService reports as loaded, in a
 * scrolling list. The names are fetched in DoStart and again only when Refresh is pressed, so the
 * list can lag behind bundles loaded or unloaded in between.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class LoadedBundleWindow : BaseWindow
    {
        [Inject] private IBundleService bundleService;
        private string[] loadedBundles;
        
        Vector2 windowSize = new Vector2(350, 500);
        Vector2 scrollGlobal = Vector2.zero;

        protected override Vector2 WindowSize()
        {
            return windowSize;
        }
        protected override void DoStart()
        {
            GetLoadedBundles();
        }
        void GetLoadedBundles()
        {
            loadedBundles = bundleService.GetLoadedAssetBundlesName();
        }

        protected override void PrintWindow()
        {
            if (GUILayout.Button("Refresh"))
            {
                GetLoadedBundles();
            }
            
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Loaded Bundles");
            GUILayout.EndHorizontal();
            
            scrollGlobal = GUILayout.BeginScrollView(scrollGlobal);
            foreach (var code in loadedBundles)
            {
                GUILayout.Label(code);
            }
            GUILayout.EndScrollView();
        }
    }
}
