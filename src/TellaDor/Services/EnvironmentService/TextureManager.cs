using System;
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Network.Messages;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Offset maps of the deformable snow surfaces kept while they are out of view: when a surface that the snowplow
    /// modified is destroyed, its offset map is saved to a PNG file named after the surface (in a folder of the
    /// scenario), and loaded back when the surface spawns again. In the instructor post the files come from the
    /// simulator (ReadNetTexture), and OnFilesInPI tells the surface name of each file received.
    /// </summary>
    public class TextureManager
    {
        private const string LogTag = "TextureManager";
        private const string Extension = ".png";

        private readonly string folder;

        public event Action<string> OnFilesInPI;

        /// <summary>
        /// Names of the surfaces that have their offset map saved.
        /// </summary>
        public List<string> LoadedTexturesFiles { get; } = new List<string>();

        public TextureManager(ICoroutineService coroutineService, string scenarioName)
        {
            folder = Path.Combine(Application.temporaryCachePath, "DeformableSurfaces", scenarioName ?? string.Empty);
            Directory.CreateDirectory(folder);
        }

        public void SaveTexture(DeformableSurface surface)
        {
            WriteFile(surface.name, surface.OffsetMap.EncodeToPNG());
        }

        public void LoadTexture(DeformableSurface surface)
        {
            string path = FilePath(surface.name);
            if (!File.Exists(path))
            {
                Debug.LogWarning(LogTag + ": no offset map saved for " + surface.name);
                return;
            }
            surface.OffsetMap.LoadImage(File.ReadAllBytes(path));
        }

        /// <summary>
        /// Deletes the saved offset maps (the snow thickness changed: every surface is flattened again).
        /// </summary>
        public void RemoveFiles()
        {
            foreach (string surfaceName in LoadedTexturesFiles)
            {
                File.Delete(FilePath(surfaceName));
            }
            LoadedTexturesFiles.Clear();
        }

        public void ReadNetTexture(DefSurfInitialStatusMessage message)
        {
            WriteFile(message.surfaceName, message.offsetMap);
            OnFilesInPI?.Invoke(message.surfaceName);
        }

        public void Release()
        {
            RemoveFiles();
        }

        private void WriteFile(string surfaceName, byte[] offsetMap)
        {
            File.WriteAllBytes(FilePath(surfaceName), offsetMap);
            if (!LoadedTexturesFiles.Contains(surfaceName))
            {
                LoadedTexturesFiles.Add(surfaceName);
            }
        }

        private string FilePath(string surfaceName)
        {
            return Path.Combine(folder, surfaceName + Extension);
        }
    }
}
