using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor.Configuration;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests
{
    // The configuration files are shipped encrypted (Encryption): the host's --encrypt-data writes each X.xml from its
    // plain source X.plain.xml, and the start reads them back through Encryption.
    public class EncryptionTests
    {
        // In a working folder with its data: the free practice's template and the exercise parameters changed in their
        // plain sources, the host encrypts every plain source, and each encrypted file reads back as its source; the
        // start behind the checks reads the changed template and parameters. An empty plain source is refused: the host
        // logs it and ends with 1, and writes no encrypted file for it.
        [Fact]
        public void TheHostEncryptsThePlainSourcesAndTheStartReadsThemBack()
        {
            // A temporary folder holds a copy of the data. The host encrypts into that copy, never
            // into the real data.
            var work = Directory.CreateTempSubdirectory().FullName;
            var data = Path.Combine(work, "data");
            Directory.Move(TempDataFolder.CopyOfData(), data);
            var templates = Path.Combine(data, "configuration", "data");
            // Replace asserts that each old text is present. If the sources change, the test fails
            // here instead of checking values that were never changed.
            Replace(Path.Combine(templates, "ExercisesTemplates", "FreePractice.plain.xml"),
                ("title=\"free_practice_title\"", "title=\"free_practice_title\" description=\"free_practice_description\""),
                ("<parameter key=\"DAYTIME\" value=\"DAY\" />", "<parameter key=\"DAYTIME\" value=\"DUSK\" />"));
            // Portland is inserted just before Mineland, which is the order expected further down.
            Replace(Path.Combine(templates, "ExerciseParameters.plain.xml"),
                ("<ExerciseParamValue id=\"scenario\" value=\"Mineland\"", "<ExerciseParamValue id=\"scenario\" value=\"Portland\" title=\"scenario_portland\" hasTraffic=\"1\" /><ExerciseParamValue id=\"scenario\" value=\"Mineland\""));
            // The empty source is written only after the first run, so that run meets valid
            // sources only and must end with 0.
            var empty = Path.Combine(templates, "Empty.plain.xml");
            var log = new List<string>();
            Application.LogCallback record = (condition, stackTrace, type) => log.Add(condition);
            var workingFolder = Directory.GetCurrentDirectory();
            // The host is run from the working folder so that it finds the data folder there. The
            // current directory belongs to the whole process, so the finally block restores it.
            Directory.SetCurrentDirectory(work);
            Application.logMessageReceived += record;
            try
            {
                Assert.Equal(0, Host.Program.Main(new[] { "--encrypt-data" }));
                var sources = Directory.GetFiles(data, "*.plain.xml", SearchOption.AllDirectories);
                // More than five sources, so the loop below checks a real set of files.
                Assert.True(sources.Length > 5);
                foreach (var source in sources)
                {
                    var encrypted = source.Replace(".plain.xml", ".xml");
                    // The encrypted file must not be a plain copy of its source.
                    Assert.NotEqual(File.ReadAllBytes(source), File.ReadAllBytes(encrypted));
                    Assert.Equal(File.ReadAllText(source), Encryption.ReadEncryptedFile_ToString(encrypted));
                }

                File.WriteAllText(empty, string.Empty);
                Assert.Equal(1, Host.Program.Main(new[] { "--encrypt-data" }));
                // An empty source reaches the encryption as a null plainText, and the host logs
                // that message.
                Assert.Contains("Value cannot be null. (Parameter 'plainText')", log);
                Assert.False(File.Exists(Path.Combine(templates, "Empty.xml")));
            }
            finally
            {
                Application.logMessageReceived -= record;
                Directory.SetCurrentDirectory(workingFolder);
            }

            // Removed so that the start gets only sources that have encrypted files.
            File.Delete(empty);
            // The start reads the data just encrypted in the working folder.
            using (var program = new RunningProgram(true, data))
            {
                var configuration = program.Resolve<IConfiguration>();
                var freePractice = configuration.ExerciseTemplatesDB["FreePractice"];
                Assert.Equal(("free_practice_title", "free_practice_description"), (freePractice.Title, freePractice.Description));
                Assert.Equal("DUSK", freePractice.Parameters.Single(p => p.key == "DAYTIME").value);
                Assert.Equal(new[] { "Testland", "Cityland", "Warehouse", "Portland", "Mineland" },
                    configuration.OriginalSimParametersDB.GetParamByID("SCENARIO").Values.Select(v => v.Value));
            }
        }

        /// <summary>
        /// Replaces each pair's Old text by its New text in the file, in the order given. Every Old
        /// text must be present.
        /// </summary>
        private static void Replace(string file, params (string Old, string New)[] replacements)
        {
            var text = File.ReadAllText(file);
            foreach (var replacement in replacements)
            {
                Assert.Contains(replacement.Old, text);
                text = text.Replace(replacement.Old, replacement.New);
            }
            File.WriteAllText(file, text);
        }
    }
}
