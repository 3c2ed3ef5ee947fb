using System.IO;
using TellaDor.Host;

namespace TellaDor.Tests
{
    // A copy of the repo's data folder in a temporary folder, for tests that need other configuration files.
    internal static class TempDataFolder
    {
        /// <summary>
        /// Every file below the data folder is copied with its relative path into a new temporary
        /// folder per call; nothing here deletes it.
        /// </summary>
        public static string CopyOfData()
        {
            var source = TellaDorHost.FindDataFolder();
            var copy = Directory.CreateTempSubdirectory().FullName;
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(copy, Path.GetRelativePath(source, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                // The folder is new, so no target exists yet and File.Copy, which does not
                // overwrite, can't clash.
                File.Copy(file, target);
            }
            return copy;
        }

        // A copy whose Application.xml selects that product model (as -Configuration_ProductModel does).
        public static string CopyOfData(string productModel)
        {
            var data = CopyOfData();
            var application = Path.Combine(data, "configuration", "Application.xml");
            // Only the exact text with value "ST" is replaced; if Application.xml spells it
            // otherwise, the copy keeps its original model.
            File.WriteAllText(application, File.ReadAllText(application).Replace("key=\"Configuration_ProductModel\" value=\"ST\"", "key=\"Configuration_ProductModel\" value=\"" + productModel + "\""));
            return data;
        }

        // Writes a plain Param file (root rootTag) at data/configuration/relativePath, replacing any file there.
        public static void WriteParams(string data, string relativePath, string rootTag, string parameters)
        {
            var path = Path.Combine(data, "configuration", relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The parameters are written as given, without escaping.
            File.WriteAllText(path, "<" + rootTag + ">" + parameters + "</" + rootTag + ">");
        }

        // Adds Param elements to the plain Param file at data/configuration/relativePath (before its root's end tag).
        public static void AddParams(string data, string relativePath, string parameters)
        {
            var path = Path.Combine(data, "configuration", relativePath);
            var text = File.ReadAllText(path);
            // The last "</" is taken as the root's end tag; a file without one gives -1 and
            // Substring throws.
            var end = text.LastIndexOf("</");
            File.WriteAllText(path, text.Substring(0, end) + parameters + text.Substring(end));
        }
    }
}
