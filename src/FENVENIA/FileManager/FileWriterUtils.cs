/*
 * Writes binary files value by value through one static BinaryWriter, so calling CreateFile again
 * closes the file before it. Values are written in call order with no tags or types, and
 * FileReaderUtils must read them in that same sequence. A file is complete only after CloseFile.
 */
using System.IO;
using UnityEngine;

namespace FENVENIA.FileManager
{
    /// <summary>
    /// Writes the performance debugger's binary files (<fileName>.<extension>: LOD groups, quality settings,
    /// input records) value by value, one file at a time: CreateFile, Write..., CloseFile.
    /// </summary>
    public static class FileWriterUtils
    {
        private static BinaryWriter writer;

        public static void CreateFile(string fileName, string extension)
        {
            CloseFile();

            string path = fileName + "." + extension;
            string directory = Path.GetDirectoryName(path);
            // For a bare file name GetDirectoryName returns an empty string, so no folder is
            // created.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // FileMode.Create empties an existing file of the same name.
            writer = new BinaryWriter(File.Open(path, FileMode.Create, FileAccess.Write));
            Debug.Log("[FileWriterUtils] Writing " + path);
        }

        public static void Write(string value)
        {
            // A null string is written as an empty one, so it reads back as "" and not as null.
            writer.Write(value ?? string.Empty);
        }

        public static void Write(int value)
        {
            writer.Write(value);
        }

        public static void Write(float value)
        {
            writer.Write(value);
        }

        public static void Write(bool value)
        {
            writer.Write(value);
        }

        public static void Write(Vector3 value)
        {
            writer.Write(value.x);
            writer.Write(value.y);
            writer.Write(value.z);
        }

        public static void CloseFile()
        {
            if (writer == null)
            {
                return;
            }

            // Clearing the field makes a repeated CloseFile do nothing.
            writer.Close();
            writer = null;
        }
    }
}
