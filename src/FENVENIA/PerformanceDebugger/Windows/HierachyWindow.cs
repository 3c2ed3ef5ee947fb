/*
 * Lists the names of GameObjects captured by an on-demand snapshot and filters them by a typed
 * substring. The list is filled only when the button is pressed, so objects created or destroyed
 * afterwards show up only after it is pressed again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class HierachyWindow : BaseWindow
    {
        private List<GameObject> allGos = new List<GameObject>();
        private Vector2 scroll = Vector2.zero;

        private string filter = string.Empty;

        protected override Vector2 WindowSize()
        {
            return new Vector2(250, 400);
        }

        protected override void PrintWindow()
        {

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Build Hierachy!"))
                BuildHierachy();

            filter = GUILayout.TextArea(filter);
            GUILayout.EndHorizontal();

            scroll = GUILayout.BeginScrollView(scroll);
            foreach (var go in allGos)
            {
                if (!AccomplishFilter(go)) continue;

                GUILayout.BeginHorizontal();
                GUILayout.Label(go.name);
                GUILayout.EndHorizontal();
            }
            GUILayout.EndScrollView();
        }

        bool AccomplishFilter(GameObject go)
        {
            // Case-insensitive substring match; an empty filter matches every name, and "cam"
            // matches "Main Camera".
            return go.name.ToLowerInvariant().Contains(filter.ToLowerInvariant());
        }

        void BuildHierachy()
        {
            allGos.Clear();
            // FindObjectsOfType without arguments returns only active objects, so inactive ones
            // never appear.
            allGos = FindObjectsOfType<GameObject>().ToList();
        }
    }
}
