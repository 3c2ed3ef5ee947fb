// Stand-in for SFB.ExtensionFilter (Unity Standalone File Browser): a file type filter of the dialogs of
// src/SFB/IStandaloneFileBrowser.cs (the interface is in src/; this is the library's filter type).
namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;
    }
}
