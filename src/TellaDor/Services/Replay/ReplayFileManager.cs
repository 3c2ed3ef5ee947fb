/*
 * Opens replay files written by RecordService and reads their head: a version int, an optional
 * session header marked by -3, and the exercise configuration with its parameter pairs. Files
 * whose name contains smkrz are first decompressed into the Temp directory, and CloseFile deletes
 * that copy. The methods ending in AndClose read what they need and then close the file.
 * SetReaderToObjectsAndKeepOpen and ReadExerciseConfigurationAndKeepOpen instead leave Reader open
 * just past the parameter pairs, where RecordService wrote the fixed delta time, so the caller can
 * continue reading. Opening a file while another is open closes the first one.
 */
using System.IO;
using TellaDor.Exceptions;
using UnityEngine;
using Zenject;
using System;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Pairs the rebuilt exercise configuration with its raw parameter dictionary.
    /// </summary>
    public struct ReplayExercise
    {
        public IExerciseConfiguration exerciseConfiguration;
        public System.Collections.Generic.Dictionary<string, string> ExerciseParams;

        public ReplayExercise(IExerciseConfiguration exerciseConfiguration, System.Collections.Generic.Dictionary<string, string> exerciseParams)
        {
            this.exerciseConfiguration = exerciseConfiguration;
            this.ExerciseParams = exerciseParams;
        }

        public void Destroy()
        {
            exerciseConfiguration = null;
            if (ExerciseParams.IsNotNull())
            {
                ExerciseParams.Clear();
            }
            ExerciseParams = null;
        }
    }

    public class ReplayFileManager
    {
        /// <summary>
        /// Raised by ReadExerciseConfigurationAndKeepOpen after the session header is read and
        /// before the exercise configuration is read.
        /// </summary>
        public Action OnSessionInfoLoaded;

        [Inject] IErrorHandler errorHandler;
        public bool IsOpen { get; private set; }

        public BinaryReader Reader { get; private set; }

        public ReplayVersion Version { get; private set; }

        public SessionInfo Session { get; private set; }

        public ReplayExercise Exercise { get; private set; }

        private FileStream stream;
        string openFile = string.Empty;
        /// <summary>
        /// True when openFile is a decompressed temporary copy that CloseFile must delete.
        /// </summary>
        bool isTempFile = false;

        bool OpenFile(string file)
        {
            if (IsOpen)
            {
                CloseFile();
            }
            isTempFile = false;
            if (file.Contains("smkrz"))
            {
                // decompress
                string path = System.Environment.GetEnvironmentVariable("Temp");
                int index = file.LastIndexOf("\\");
                if (index == -1)
                {
                    index = file.LastIndexOf("/");
                }
                // Takes the name from the last separator onward and drops its final character, so
                // a path ending in \replay_7.smkrz yields \replay_7.smkr, appended to the Temp
                // variable's path.
                path += file.Substring(index, file.Length - index - 1);
                int status = lzma.LzmaUtilDecode(file, path);

                // Status 1 means success; any other value leaves the manager closed.
                if (status != 1)
                {
                    Debug.LogError($"Cannot Open Replay File: {file}. ErrorCode {status}");
                    return false;
                }
                file = path;
                isTempFile = true;
            }

            // FileMode.Open throws if the file does not exist.
            stream = new FileStream(file, FileMode.Open);
            Reader = new BinaryReader(stream);
            IsOpen = true;

            openFile = file;
            return true;
        }

        public bool ReadVersionAndClose(string path, out ReplayVersion version)
        {
            if (!OpenFile(path))
            {
                version = ReplayVersion.v0;
                return false;
            }

            version = ReadVersion();
            CloseFile();
            return true;
        }

        public bool ReadHeaderAndClose(string path, out SessionInfo sessionInfo)
        {
            if (!OpenFile(path))
            {
                sessionInfo = new SessionInfo();
                return false;
            }

            // Only this reader catches parse errors; on failure it returns an empty SessionInfo
            // and false.
            try
            {
                ReadVersion();
                sessionInfo = ReadSessionInfo();
                CloseFile();
                return true;
            }
            catch
            {
                sessionInfo = new SessionInfo();
                return false;
            }
        }

        public bool ReadExerciseConfigurationAndClose(string path, out ReplayExercise exercise)
        {
            if (!OpenFile(path))
            {
                exercise = default(ReplayExercise);
                return false;
            }
            ReadVersion();
            ReadSessionInfo();
            exercise = ReadExerciseConfiguration();
            CloseFile();
            return true;
        }

        public bool ReadExerciseConfigurationAndKeepOpen(string path, out ReplayExercise Exercise)
        {
            if (!OpenFile(path))
            {
                Exercise = default(ReplayExercise);
                return false;
            }
            Version = ReadVersion();
            Session = ReadSessionInfo();
            OnSessionInfoLoaded?.Invoke();
            Exercise = ReadExerciseConfiguration();
            return true;
        }

        public bool ReadTopFileInformationAndClose(string path, out ReplayTopInformation top)
        {
            top = default(ReplayTopInformation);
            if (!OpenFile(path))
            {
                return false;
            }
            // Fields are read in file order, and each read depends on the previous one having
            // consumed its bytes.
            top.version = ReadVersion();
            top.header = ReadSessionInfo();
            top.exercise = ReadExerciseConfiguration();
            CloseFile();
            return true;
        }

        public bool SetReaderToObjectsAndKeepOpen(string path)
        {
            if (!OpenFile(path))
            {
                return false;
            }
            Version = ReadVersion();
            Session = ReadSessionInfo();
            Exercise = ReadExerciseConfiguration();
            return true;
        }

        public void CloseFile()
        {
            // Does nothing when no file is open.
            if (!IsOpen)
            {
                return;
            }
            Session = null;
            Exercise.Destroy();
            Reader.Close();
            stream.Close();

            if (isTempFile)
            {
                File.Delete(openFile);
            }

            IsOpen = false;
        }

        ReplayVersion ReadVersion()
        {
            return (ReplayVersion)Reader.ReadInt32();
        }

        SessionInfo ReadSessionInfo()
        {
            // For files without the -3 marker, the stream is rewound so those four bytes are read
            // again as the start of the exercise configuration.
            long isHeader = stream.Position;
            if (Reader.ReadInt32() != -3)
            {
                stream.Position = isHeader;
                return new SessionInfo();
            }
            // Reads five strings in the order RecordService.WriteHeader writes them: date, time,
            // student name, scenario and vehicle type.
            return new SessionInfo(Reader.ReadString(), Reader.ReadString(), Reader.ReadString(), Reader.ReadString(), Reader.ReadString());
        }

        ReplayExercise ReadExerciseConfiguration()
        {
            var template = new ExerciseTemplate();
            ((IBaseExerciseConfiguration)template).Id = Reader.ReadString();

            var exerciseConfiguration = new ExerciseConfiguration(template);
            exerciseConfiguration.Id = Reader.ReadString();
            exerciseConfiguration.Title = Reader.ReadString();
            exerciseConfiguration.Description = Reader.ReadString();

            // A later duplicate parameter name overwrites the earlier one instead of throwing.
            short parameterCount = Reader.ReadInt16();
            System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
            for (int i = 0; i < parameterCount; i++)
            {
                string paramName = Reader.ReadString();
                string paramValue = Reader.ReadString();
                parameters[paramName] = paramValue;
            }

            return new ReplayExercise(exerciseConfiguration, parameters);
        }

        public static bool Exists(string path)
        {
            return File.Exists(path);
        }
    }
}
