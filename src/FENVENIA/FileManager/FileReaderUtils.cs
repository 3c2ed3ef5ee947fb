/*
 * Reads binary files back value by value through one static BinaryReader that every method shares,
 * so only one file is open at a time. A caller opens a file, reads the values in the exact order
 * and types they were written, stops when EndOfFile is true and then closes it. No value carries a
 * tag, so a read of the wrong type shifts every later value.
 */
using System.IO;
using UnityEngine;

namespace FENVENIA.FileManager
{
    /// <summary>
    /// Reads back, value by value and in the same order, the files that FileWriterUtils writes:
    /// OpenFile, Read..., EndOfFile, CloseFile.
    /// </summary>
    public static class FileReaderUtils
    {
        private static BinaryReader reader;

        public static bool OpenFile(string fileName, string extension)
        {
            return OpenFile(fileName + "." + extension);
        }

        public static bool OpenFile(string completeFileName)
        {
            // Only one reader is kept, so any file still open is released before another is
            // opened.
            CloseFile();

            if (!File.Exists(completeFileName))
            {
                Debug.LogWarning("[FileReaderUtils] File not found: " + completeFileName);
                return false;
            }

            reader = new BinaryReader(File.Open(completeFileName, FileMode.Open, FileAccess.Read));
            return true;
        }

        public static bool EndOfFile()
        {
            // This is also true when no file is open, so a read loop guarded by it ends at once
            // after a failed OpenFile.
            return reader == null || reader.BaseStream.Position >= reader.BaseStream.Length;
        }

        public static string ReadString()
        {
            return reader.ReadString();
        }

        public static int ReadInt()
        {
            return reader.ReadInt32();
        }

        public static float ReadFloat()
        {
            return reader.ReadSingle();
        }

        public static bool ReadBool()
        {
            return reader.ReadBoolean();
        }

        public static Vector3 ReadVector3()
        {
            // The components are read in x, y, z order, as FileWriterUtils.Write(Vector3) writes
            // them.
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            float z = reader.ReadSingle();
            return new Vector3(x, y, z);
        }

        public static void CloseFile()
        {
            if (reader == null)
            {
                return;
            }

            reader.Close();
            // Clearing the field lets a second CloseFile return early and makes EndOfFile report
            // true.
            reader = null;
        }
    }
}
