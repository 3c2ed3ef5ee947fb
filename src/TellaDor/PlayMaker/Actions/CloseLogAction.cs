/*
 * Moves each ".tmplog" file from the temporary log folder into the relative "Temp" folder, with
 * "tmplog" in its name replaced by "smklog", then finishes at once. IO errors while listing or
 * moving are swallowed, so a file that fails is skipped and the others are still moved.
 */
using HutongGames.PlayMaker;
using TellaDor.Log;
using Wildcards;

using System.IO;
using System.Collections.Generic;
using System;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Log")]
    public class CloseLogAction : FsmStateAction
    {
        public override void OnEnter()
        {
            base.OnEnter();
            CloseOldLogFiles();
            Finish();
        }

        private void CloseOldLogFiles()
        {
            string tempLogPath = FileLogHandler.TempLogPath();

            string newPath = "Temp";
            var directory = new DirectoryInfo(tempLogPath);

            var tmpFiles = new List<FileInfo>();

            try
            {
                tmpFiles.AddRange(directory.GetFiles("*.tmplog"));
            }

            catch (IOException) { }

            foreach (var file in tmpFiles)
            {
                // The destination is a relative path with a backslash separator, so File.Move
                // resolves it against the current directory.
                string resultDestinationFile = newPath + @"\" + file.Name.Replace("tmplog", "smklog");

                try
                {
                    File.Move(file.FullName, resultDestinationFile);
                }

                catch (IOException) { }
            }
        }
    }
}
