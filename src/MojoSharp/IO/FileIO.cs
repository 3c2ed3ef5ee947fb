using System.IO;

namespace MojoSharp.IO
{
    /// <summary>
    /// Reads and writes the Mojo scripts of a training-manager exercise, kept in
    /// TrainingManager/Scripts/&lt;exercise folder&gt;/&lt;script file&gt; under the working directory (the exercise
    /// folder is named after the .tm file that the editor saves in TrainingManager).
    /// </summary>
    public static class FileIO
    {
        private const string ROOT_FOLDER = "TrainingManager/Scripts";

        public static string ReadScript(string folder, string fileName)
        {
            return File.ReadAllText(Path.Combine(ROOT_FOLDER, folder, fileName));
        }

        public static void WriteScript(string scriptCode, string folder, string fileName)
        {
            string directory = Path.Combine(ROOT_FOLDER, folder);
            Directory.CreateDirectory(directory);
            File.WriteAllText(Path.Combine(directory, fileName), scriptCode);
        }
    }
}
