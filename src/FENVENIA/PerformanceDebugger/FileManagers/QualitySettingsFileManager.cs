/*
 * Saves the current Unity QualitySettings to a file and loads them back as a QualityInfo snapshot.
 * Write opens the file through FileWriterUtils, writes sixteen values in a fixed order and closes
 * it. Read opens it with FileReaderUtils, reads the same values in the same order into a new
 * QualityInfo and closes it. Read matches values by position alone. Adding, removing or reordering
 * a value in one method without the other shifts every later read.
 */
using FENVENIA.FileManager;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.FileManagers
{
    public class QualitySettingsFileManager
    {
        /// <summary>
        /// Plain data holder filled by Read. Its fields mirror the QualitySettings properties one
        /// to one, and Unity's enum types stay as enums.
        /// </summary>
        public class QualityInfo
        {
            public AnisotropicFiltering anisotropicFiltering;

            public int antiAliasing;

            public float lodBias;

            public int maximumLODLevel;

            public ShadowQuality shadows;
            public ShadowResolution shadowResolution;

            public ShadowProjection shadowProjection;
            public float shadowDistance;
            public float shadowNearPlaneOffset;

            public int shadowCascades;
            public float shadowCascade2Split;
            public Vector3 shadowCascade4Split;

            public int vSyncCount;

            public int pixelLightCount;

            public bool realtimeReflectionProbes;

            public int maxQueuedFrames;


        }

        /// <summary>
        /// CreateFile receives the name and a fixed tag. Enum settings are cast to int, so the
        /// stored number is the enum's underlying value.
        /// </summary>
        public static void Write(string fileName)
        {
            FileWriterUtils.CreateFile(fileName, "pdqs");

            FileWriterUtils.Write((int)QualitySettings.anisotropicFiltering);
            FileWriterUtils.Write(QualitySettings.antiAliasing);
            FileWriterUtils.Write(QualitySettings.lodBias);
            FileWriterUtils.Write(QualitySettings.maximumLODLevel);
            FileWriterUtils.Write((int)QualitySettings.shadows);
            FileWriterUtils.Write((int)QualitySettings.shadowResolution);
            FileWriterUtils.Write((int)QualitySettings.shadowProjection);
            FileWriterUtils.Write(QualitySettings.shadowDistance);
            FileWriterUtils.Write(QualitySettings.shadowNearPlaneOffset);
            FileWriterUtils.Write(QualitySettings.shadowCascades);
            FileWriterUtils.Write(QualitySettings.shadowCascade2Split);
            // shadowCascade4Split is a Vector3, so Read must use ReadVector3 for it rather than
            // ReadFloat.
            FileWriterUtils.Write(QualitySettings.shadowCascade4Split);
            FileWriterUtils.Write(QualitySettings.vSyncCount);
            FileWriterUtils.Write(QualitySettings.pixelLightCount);
            FileWriterUtils.Write(QualitySettings.realtimeReflectionProbes);
            FileWriterUtils.Write(QualitySettings.maxQueuedFrames);

            FileWriterUtils.CloseFile();
        }
        /// <summary>
        /// Returns null when the file cannot be opened, so callers must check the result. Otherwise
        /// every field is filled in the order Write used.
        /// </summary>
        public static QualityInfo Read(string completeFileName)
        {
            if (!FileReaderUtils.OpenFile(completeFileName))
                return null;

            QualityInfo info = new QualityInfo();

            // Casting an int back to an enum type accepts any number, so a value that matches no
            // enum member is stored without error.
            info.anisotropicFiltering = (AnisotropicFiltering)FileReaderUtils.ReadInt();
            info.antiAliasing = FileReaderUtils.ReadInt();
            info.lodBias = FileReaderUtils.ReadFloat();
            info.maximumLODLevel = FileReaderUtils.ReadInt();
            info.shadows = (ShadowQuality)FileReaderUtils.ReadInt();
            info.shadowResolution = (ShadowResolution)FileReaderUtils.ReadInt();
            info.shadowProjection = (ShadowProjection)FileReaderUtils.ReadInt();
            info.shadowDistance = FileReaderUtils.ReadFloat();
            info.shadowNearPlaneOffset = FileReaderUtils.ReadFloat();
            info.shadowCascades = FileReaderUtils.ReadInt();
            info.shadowCascade2Split = FileReaderUtils.ReadFloat();
            info.shadowCascade4Split = FileReaderUtils.ReadVector3();
            info.vSyncCount = FileReaderUtils.ReadInt();
            info.pixelLightCount = FileReaderUtils.ReadInt();
            info.realtimeReflectionProbes = FileReaderUtils.ReadBool();
            info.maxQueuedFrames = FileReaderUtils.ReadInt();

            FileReaderUtils.CloseFile();

            return info;
        }
    }
}
