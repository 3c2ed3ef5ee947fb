/*
 * Loads the whole telemetry file at scene start into two parallel lists: replay indexes in
 * ascending order and, at the same positions, a map from telemetry id to value. Lookups
 * binary-search the current replay index to pick the latest sample at or before it. A missing file
 * still leaves the service ready, only with no samples, which ExistsTelemetryInfo then reports.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Telemetry
{
    /// <summary>
    /// Telemetry of a replay: reads the telemetry file that the simulator wrote during the session (a header line
    /// "Timestamp;headers...;Replay", then one line per sample with the replay index it was taken at) and gives the
    /// values of the last sample at or before the current replay index.
    /// </summary>
    public class ReplayTelemetryService : ITelemetryService
    {
        private const string LogTag = "ReplayTelemetryService";

        [Inject] private IContextService context;
        [Inject] private ISceneReplayService replayService;

        /// <summary>
        /// ReadFile keeps this list strictly ascending so that BinarySearch is valid; samples[i]
        /// holds the values taken at sampleIndexes[i].
        /// </summary>
        private readonly List<int> sampleIndexes = new List<int>();
        private readonly List<Dictionary<int, float>> samples = new List<Dictionary<int, float>>();

        public string ServiceName
        {
            get { return GetType().ToString(); }
        }

        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            string path = context.GetVariableValue<string>(ContextParamKeys.PARAM_TELEMETRY_FILE);
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                ReadFile(path);
            }
            else
            {
                Debug.LogWarning(LogTag + " Telemetry file not found: " + path);
            }

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void FinalizeInScene()
        {
            sampleIndexes.Clear();
            samples.Clear();
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene() { }

        public float GetValue(TelemetryId id)
        {
            float value;
            return TryGetValue(id, out value) ? value : -1f;
        }

        public bool TryGetValue(TelemetryId id, out float value)
        {
            value = -1f;
            // BinarySearch returns the index on an exact hit, or else the bitwise complement of
            // the index of the next larger element. For example, with indexes [10, 20, 30] and a
            // current index of 25 it returns ~2, and ~(~2) - 1 = 1 selects the sample at 20. A
            // current index below 10 gives -1, so no value is returned.
            int sample = sampleIndexes.BinarySearch(replayService.CurrentReplayIndex);
            if (sample < 0)
            {
                sample = ~sample - 1;
            }
            // A stored -1 is treated as no value, which matches the -1 a channel reports when the
            // bus had none.
            return sample >= 0 && samples[sample].TryGetValue(id.Id, out value) && value != -1f;
        }

        public bool ExistsTelemetryInfo()
        {
            return samples.Count > 0;
        }

        private void ReadFile(string path)
        {
            string[] lines = File.ReadAllLines(path);
            if (lines.Length == 0)
            {
                return;
            }

            // Columns of the header that are telemetry ids (a Vector3 channel spans three columns of no id).
            string[] header = lines[0].Split(';');
            // Columns whose header matches no telemetry id get -1 here, and their values are
            // skipped when the rows are read.
            var columnIds = new int[header.Length];
            var headerIds = new Dictionary<string, int>();
            foreach (var telemetry in TelemetryId.NameToTelemetryId.Values)
            {
                headerIds[telemetry.Header] = telemetry.Id;
            }
            for (int column = 0; column < header.Length; column++)
            {
                int id;
                columnIds[column] = headerIds.TryGetValue(header[column], out id) ? id : -1;
            }

            for (int line = 1; line < lines.Length; line++)
            {
                string[] columns = lines[line].Split(';');
                int replayIndex;
                // Rows with a different column count or a non-integer last column are dropped
                // rather than read out of alignment with the header.
                if (columns.Length != header.Length || !int.TryParse(columns[columns.Length - 1], out replayIndex))
                {
                    continue;
                }

                var values = new Dictionary<int, float>();
                // This loop skips column 0, the timestamp, and the last column, the replay index.
                for (int column = 1; column < columns.Length - 1; column++)
                {
                    float value;
                    if (columnIds[column] >= 0 && float.TryParse(columns[column], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    {
                        values[columnIds[column]] = value;
                    }
                }

                // A row whose replay index is not above the last stored index replaces the last
                // sample's values but keeps that sample's index. For example, rows at 5, 5 and 7
                // store the second row under 5, which keeps the index list ascending.
                if (sampleIndexes.Count > 0 && replayIndex <= sampleIndexes[sampleIndexes.Count - 1])
                {
                    samples[samples.Count - 1] = values;
                    continue;
                }
                sampleIndexes.Add(replayIndex);
                samples.Add(values);
            }
        }
    }
}
