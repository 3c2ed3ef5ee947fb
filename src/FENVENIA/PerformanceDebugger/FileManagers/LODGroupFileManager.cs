/*
 * Saves and loads the LOD transition heights of LODGroups as a sequence of records through
 * FileWriterUtils and FileReaderUtils. Write emits, per group, its name, its LOD count and one
 * float per LOD; Read consumes the same sequence until end of file and rebuilds LODGroupInfo
 * entries whose LODs carry no renderers.
 */
using FENVENIA.FileManager;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.FileManagers
{
    public class LODGroupFileManager
    {
        public class LODGroupInfo
        {
            public string name;
            public List<LOD> lodsLevels = new List<LOD>();
        }

        public static void Write(string fileName, LODGroup[] groups)
        {
            FileWriterUtils.CreateFile(fileName, "pdlg");
            foreach (var item in groups)
            {
                FileWriterUtils.Write(item.name);

                var lods = item.GetLODs();
                FileWriterUtils.Write(lods.Length);
                for (int i = 0; i < lods.Length; i++)
                {
                    FileWriterUtils.Write(lods[i].screenRelativeTransitionHeight);
                }
            }
            FileWriterUtils.CloseFile();
        }

        /// <summary>
        /// Returns null when the file cannot be opened. Fields are read in the exact order Write
        /// produced them, so the two methods must change together.
        /// </summary>
        public static List<LODGroupInfo> Read(string completeFileName)
        {
            if (!FileReaderUtils.OpenFile(completeFileName))
            {
                return null;
            }
            List<LODGroupInfo> lodsInfo = new List<LODGroupInfo>();
            while (!FileReaderUtils.EndOfFile())
            {
                var lod = new LODGroupInfo();
                lod.name = FileReaderUtils.ReadString();

                int lodsCount = FileReaderUtils.ReadInt();
                for (int i = 0; i < lodsCount; i++)
                {
                    var lodLevel = FileReaderUtils.ReadFloat();
                    lod.lodsLevels.Add(new LOD(lodLevel, null));
                }

                // When several records share a name, only the first is kept.
                if (!lodsInfo.Any(t => t.name == lod.name))
                {
                    lodsInfo.Add(lod);
                }
            }

            FileReaderUtils.CloseFile();

            return lodsInfo;
        }
    }
}
