/*
 * A debug panel that, on each draw, lays out the GlobalShaderVariables controls inside a scroll
 * view, then calls UpdateValues, and offers a button for Unity's Shader.WarmupAllShaders.
 */
using Assets.configuration.scenes.Scripts;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class GlobalShaderVariablesWindow : BaseWindow
    {
        private Vector2 scrollPosition = Vector2.zero;
        private Vector2 size = new Vector2(450, 400);

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            // The scroll offset is kept in a field so it persists across draws.
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            GlobalShaderVariables.DrawVariables(windowPosition);
            GlobalShaderVariables.UpdateValues();
            if (GUILayout.Button("WarmUp"))
                Shader.WarmupAllShaders();

            GUILayout.EndScrollView();
        }
    }
}
