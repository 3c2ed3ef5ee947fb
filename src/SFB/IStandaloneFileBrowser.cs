/*
 * Declares native file and folder dialogs. Each panel has a blocking form that returns the chosen
 * paths, and an asynchronous form that passes the same result to a callback instead of returning
 * it.
 */
using System;

namespace SFB
{
    /// <summary>
    ///     Common interface shared by standalone file browser implementations.
    /// </summary>
    public interface IStandaloneFileBrowser
    {
        // Native file browser dialogs -------------
        string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect);

        /// <summary>
        /// Returns an array even for folders, because multiselect can allow several picks.
        /// </summary>
        string[] OpenFolderPanel(string title, string directory, bool multiselect);

        string SaveFilePanel(string title, string directory, string defaultName, ExtensionFilter[] extensions);

        // Async method callbacks ------------------
        void OpenFilePanelAsync(string title, string directory, ExtensionFilter[] extensions,
            bool multiselect, Action<string[]> cb);

        void OpenFolderPanelAsync(string title, string directory, bool multiselect, Action<string[]> cb);

        void SaveFilePanelAsync(string title, string directory, string defaultName, ExtensionFilter[] extensions,
            Action<string> cb);
    }
}
