/*
 * Samples vehicle telemetry every deltaTime seconds on two Unity coroutines. One pushes the Babel
 * data set to the output service, and the other appends ';'-separated rows to a file under Temp.
 * InitializeInScene loads both data sets through TelemetryConfig, starts the output loop and opens
 * the file immediately. The file loop and network sending start only when the orchestrator raises
 * its load-complete event. Both loops run while _canWrite is true, and FinalizeInScene clears it.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Telemetry
{
    public class TelemetryService : MonoService, ITelemetryService
    {
        [Inject] private IContextService context;
        [Inject] private IDataBusService busService;
        [Inject] private INetworkService netService;
        [Inject] private IOrchestrator orchestrator;
        [Inject] private IOutputService outputService;
        [Inject] private IVehicleService vehicleService;
        [Inject] private ICoroutineService coroutineService;
        [Inject] private INetworkMessageService netMesssageService;
        [Inject] private IGlobalTelemetryService _globalTelemetryService;
        [Inject] private IRecordService recordService;

        public float deltaTime = 1.0f;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        private IEnumerable<TelemetryData> telemetryData;
        private IEnumerable<TelemetryData> babelTelemetryData;
        private NetTelemetryManager netTelemetry;
        private StreamWriter writer;
        private bool _canWrite;
        private TelemetryToBabel telemetryToBabelData;
        private bool hasTelemetryFile;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // A second instance reports failure and returns before subscribing or opening any
            // file.
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, 19, 1, string.Format("Service {0} has been instanced twice", ServiceName));
                return;
            }

            _globalTelemetryService.SubscribeTelemetryService(this);

            LoadData();
            // The flag must be set before the output coroutine starts, because that coroutine
            // checks it right away and would otherwise exit at once.
            _canWrite = true;

            StartCoroutine(TelemetryToBabel());

            // The file is opened now but written only after StartTelemetry, so the writer already
            // exists when the load-complete event arrives.
            OpenReplayFile();

            netTelemetry = new NetTelemetryManager();

            orchestrator.OnLoadComplete += StartTelemetry;

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        private void OpenReplayFile()
        {
            if (!Directory.Exists("Temp"))
            {
                Directory.CreateDirectory("Temp");
            }

            string fileName = BuildFileName();
            writer = new StreamWriter(fileName);
            writer.AutoFlush = true;
        }

        private void StartTelemetry()
        {
            // Unsubscribes itself, so telemetry starts once per InitializeInScene even if the
            // event fires again.
            orchestrator.OnLoadComplete -= StartTelemetry;
            StartCoroutine(WriteInfo(telemetryData));
            netTelemetry.InitSendMode(netService, netMesssageService, coroutineService, telemetryData);
        }

        public void FinalizeInScene()
        {
            _globalTelemetryService.UnsubscribeTelemetryService();

            // Clearing the flag ends both loops at their next wake-up. WriteInfo then leaves its
            // using block, which disposes the writer.
            _canWrite = false;

            netTelemetry?.Close();

            telemetryData = null;
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene() { }

        public float GetValue(TelemetryId id)
        {
            return TelemetryConfig.GetDataForId(id).ToValueFloat();
        }

        public bool TryGetValue(TelemetryId id, out float value)
        {
            value = TelemetryConfig.GetDataForId(id).ToValueFloat();
            // -1 is the "no value" marker, so a channel whose real reading is -1 also reports
            // false.
            return value != -1f;
        }

        public bool ContainsId(TelemetryId id)
        {
            return telemetryData.Contains(TelemetryConfig.GetDataForId(id));
        }

        private void LoadData()
        {
            telemetryToBabelData = vehicleService.StaticInfo.TelemetryToBabel;

            // This branch only logs and reports the failure. Execution continues and passes null
            // on to GetConfig.
            if (telemetryToBabelData == null)
            {
                Debug.LogError("TelemetryService Default Babel Telemetry File not found.");
                OnServiceFailed?.Invoke(this, 37, 3, "Default Babel Telemetry File not found.");
            }

            TelemetryConfig.GetConfig(busService, vehicleService.StaticInfo.TelemetryFilter, telemetryToBabelData, out telemetryData, out babelTelemetryData);
        }

        private IEnumerator WriteInfo(IEnumerable<TelemetryData> dataToWrite)
        {
            float elapsedTime = 0.0f;
            // The wait is built once from deltaTime, while timestamps add deltaTime on each pass.
            // With the default of 1.0, rows are stamped 0, 1, 2 and so on.
            var wait = new WaitForSeconds(deltaTime);
            using (writer)
            {
                writer.WriteLine(BuildHeaderLine(dataToWrite));
                yield return null;

                while (_canWrite)
                {
                    // Rows are built from the telemetryData field, while the header came from
                    // dataToWrite. StartTelemetry passes that same field, so the columns line up
                    // with the header.
                    writer.WriteLine(BuildTelemetryLine(telemetryData, elapsedTime));

                    elapsedTime += deltaTime;

                    yield return wait;
                }
            }
            writer.Close();
        }

        private IEnumerator TelemetryToBabel()
        {
            var wait = new WaitForSeconds(deltaTime);
            while (_canWrite)
            {
                TelemetryLineForBabel(babelTelemetryData);
                yield return wait;
            }
        }

        private string BuildHeaderLine(IEnumerable<TelemetryData> data)
        {
            string str = "Timestamp";
            foreach (var temp in data)
            {
                str += ";" + temp.ToHeaderString();
            }

            // This last column is filled with recordService.CurrentIndex in every row.
            str += ";Replay";

            return str;
        }

        private void TelemetryLineForBabel(IEnumerable<TelemetryData> data)
        {
            foreach (var temp in data)
            {
                outputService.WriteValue(temp.ToBabelSignal(), temp.ToValueFloat());
            }
        }

        private string BuildTelemetryLine(IEnumerable<TelemetryData> data, float elapsedTime)
        {
            var sb = new StringBuilder();
            sb.Append(elapsedTime.ToString());
            foreach (var temp in data)
            {
                sb.Append(";");
                sb.Append(temp.ToValueString());
            }
            sb.Append(";");
            sb.Append(recordService.CurrentIndex);

            return sb.ToString();
        }

        private string BuildFileName()
        {
            // The path is relative to the working directory, so it relies on OpenReplayFile having
            // created Temp. StreamWriter overwrites any existing file for the same session.
            return "Temp/telemetry_" + context.GetVariableValue<string>("SessionID").AddExtension("smkt");
        }
        public bool ExistsTelemetryInfo()
        {
            return true;
        }
    }
}
