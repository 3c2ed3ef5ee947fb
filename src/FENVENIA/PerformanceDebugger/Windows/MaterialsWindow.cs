/*
 * Offers one button per material found under the Resources path "Performance
 * Debugger/OverrideMaterials". Pressing a button puts that material into every material slot of
 * every active Renderer in the scene. The material list is loaded once, in DoStart.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class MaterialsWindow : BaseWindow
    {
        private Vector2 scroll;
        private Material[] materials;
        private string indexString = "0";

        protected override Vector2 WindowSize()
        {
            return new Vector2(300, 250);
        }

        protected override void DoStart()
        {
            materials = Resources.LoadAll<Material>("Performance Debugger/OverrideMaterials");
        }

        protected override void PrintWindow()
        {

            scroll = GUILayout.BeginScrollView(scroll);
            foreach (var material in materials)
            {
                GUILayout.BeginHorizontal();
                if (GUILayout.Button("Override All Materials With " + material.name))
                {
                    OverrideMaterials(material);
                }
                GUILayout.EndHorizontal();
            }
            GUILayout.EndScrollView();

            GUILayout.BeginHorizontal();
            {
                indexString = GUILayout.TextField(indexString);
                if (GUILayout.Button("Apply To Trees"))
                {
                    ApplyTrees(int.Parse(indexString));
                }
            }
            GUILayout.EndHorizontal();
        }

        void ApplyTrees(int index)
        {
            
        }

        void OverrideMaterials(Material material)
        {
            var renderers = FindObjectsOfType<Renderer>();
            foreach (var renderer in renderers)
            {
                // Edits go to this array and take effect only when it is assigned back below; a
                // renderer with three slots ends up with three references to the same material.
                var mats = renderer.sharedMaterials;
                for (int i = 0; i < mats.Length; i++)
                {
                    mats[i] = material;
                }
                renderer.sharedMaterials = mats;
            }
        }
    }
}
