/*
 * Lists every active LODGroup found in the scene, one collapsible row each, and lets the user drag
 * the screen-relative transition height of each LOD level live. The "Apply to Multiple" button
 * opens a side panel with a template LOD array copied from the first group. Its heights can be
 * edited there and then copied onto every group whose name contains the typed text. ReloadLods
 * rebuilds the groups array and the foldout flags together, and they must stay the same length
 * because PrintLod indexes both with one index. DoSave passes the current groups to
 * LODGroupFileManager.
 */
using System.Linq;
using FENVENIA.PerformanceDebugger.FileManagers;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class LODGroupWindow : BaseWindow
    {
        private Vector2 size = new Vector2(300, 250);
        private LODGroup[] groups;
        private bool[] groupFoldouts;
        private Vector2 scrollPosition = Vector2.zero;

        /// <summary>
        /// Name filter for the side panel; the empty default matches every group, because
        /// string.Contains("") is true.
        /// </summary>
        private string objectToSet = "";
        private bool showMultiple;
        private Rect multipleRect;
        /// <summary>
        /// Template LOD array shown in the side panel; set in ShowMultiple, cleared in
        /// HideMultiple, and edited in place by PrintLodGroup.
        /// </summary>
        private LOD[] tempLods;
        /// <summary>
        /// Number of groups changed by the last Apply, shown next to the button.
        /// </summary>
        private int nSetted;
        
        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            ReloadLods();
        }

        protected override void PrintWindow()
        {
            if (GUILayout.Button("Apply to Multiple " + (showMultiple ? "<<" : ">>")))
                SwapMultiple();
            
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            for(int i = 0; i < groups.Length; i++)
            {
                PrintLod(i);
            }
            GUILayout.EndScrollView();

            GUILayout.BeginHorizontal();
            {
                if (GUILayout.Button("Reload LodGroups"))
                {
                    ReloadLods();
                }
            }
            GUILayout.EndHorizontal();
        }

        protected override void DoOnGUI()
        {
            if (!showMultiple) return;
            
            // Places the side panel against the right edge of the main window, at the same size;
            // the rect is rebuilt from windowPosition on every pass.
            multipleRect = new Rect(windowPosition.x + windowPosition.width, windowPosition.y, windowPosition.width, windowPosition.height);
            // The id is offset from this window's own id so the two GUI.Window calls use different
            // ids.
            multipleRect = GUI.Window(windowIndex + 101, multipleRect, PrintMultiple, "Multiple LOD ");
        }
        
        private void PrintLod(int index)
        {
            GUILayout.BeginHorizontal();
            {
                if (GUILayout.Button(groupFoldouts[index] ? "▼" : "▶", GUILayout.Width(FoldoutSize)))
                {
                    groupFoldouts[index] = !groupFoldouts[index];
                }
                GUILayout.Label(groups[index].name);
            }
            GUILayout.EndHorizontal();
            
            if (!groupFoldouts[index]) return;
            
            // Edits to this array take effect only when written back with SetLODs below, so it is
            // written back on every pass while the row is expanded.
            LOD[] lods = groups[index].GetLODs();
            PrintLodGroup(lods);
            
            groups[index].SetLODs(lods);
        }

        void PrintLodGroup(LOD[] lods)
        {
            for (int i = 0; i < lods.Length; i++)
            {
                GUILayout.BeginHorizontal();
                // Shows the height as a three-digit percentage, e.g. 0.25 becomes "LOD0: 025".
                GUILayout.Label($"LOD{i}: {(lods[i].screenRelativeTransitionHeight * 100):000}");
                // Writes into the array element, which is why callers pass an array that they
                // later apply or keep.
                lods[i].screenRelativeTransitionHeight = GUILayout.HorizontalSlider(lods[i].screenRelativeTransitionHeight, 0, 1);
                GUILayout.EndHorizontal();
            }
        }
        
        void ReloadLods()
        {
            groups = FindObjectsOfType<LODGroup>();
            groupFoldouts = new bool[groups.Length];
            for (int i = 0; i < groups.Length; i++)
            {
                groupFoldouts[i] = false;
            }
        }

        void SwapMultiple()
        {
            if (showMultiple)
            {
                HideMultiple();
                return;
            }
            ShowMultiple();
        }

        void ShowMultiple()
        {
            // With no groups there is nothing to copy the template from, so the panel stays
            // closed.
            if (groups.Length == 0) return;
            showMultiple = true;
            tempLods = groups[0].GetLODs();
        }

        void HideMultiple()
        {
            showMultiple = false;
            tempLods = null;
        }

        void PrintMultiple(int id)
        {
            GUILayout.BeginHorizontal();
            objectToSet = GUILayout.TextArea(objectToSet);
            GUILayout.EndHorizontal();
            
            PrintLodGroup(tempLods);
            
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Apply"))
            {
                ApplyLodToAll();
            }
            GUILayout.Label($"Setted To: {nSetted}");
            GUILayout.EndHorizontal();
        }

        void ApplyLodToAll()
        {
            // ToList takes the matches once, so the count stored below equals the number of groups
            // written.
            var LODs2Set = groups.Where(g => g.name.Contains(objectToSet)).ToList();
            foreach (var lodGroup in LODs2Set)
            {
                LOD[] lods = lodGroup.GetLODs();
                // Copies only up to the shorter array: a group with 3 LODs and a 2-entry template
                // gets only LOD0 and LOD1 changed, and its other LOD fields keep their own values.
                for (int i = 0; i < lods.Length && i < tempLods.Length; i++)
                    lods[i].screenRelativeTransitionHeight = tempLods[i].screenRelativeTransitionHeight;
                lodGroup.SetLODs(lods);
            }
            nSetted = LODs2Set.Count;
            
        }

        public override void DoSave(string fileName)
        {
            LODGroupFileManager.Write(fileName, groups);
        }

    }
}
