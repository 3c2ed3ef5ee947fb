/*
 * Writes telemetry lines to a text file whose name carries the start time. Zenject runs Initialize
 * on injection. Initialize builds the path from the configured telemetry directory and opens a
 * StreamWriter in append mode. It then marks the service ready and raises OnServiceReady; if
 * anything throws, it logs the error and raises OnServiceFailed instead. WriteTrace appends one
 * line per call, and Dispose flushes and closes the writer. The scene hooks do nothing.
 */
using UnityEngine;
using Zenject;
using System.IO;
using System;
using TellaDor;
using TellaDor.Services;

/// <summary>
/// Servicio de persistencia b?sico.
/// </summary>
public class BasicPersistentService : IPersistentService {
    #region Constantes.

    public const string SERVICE_NAME = "BasicPersistentService"; // Nombre del servicio.

    #endregion

    #region IPersistentService reference.
    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;

    string m_ServiceName = "BasicPersistentService";
    /// <summary>
    /// When the stored name is null or empty, it falls back to the runtime type name and caches it,
    /// so later reads return the same string.
    /// </summary>
    public string ServiceName { get { if (string.IsNullOrEmpty(m_ServiceName)) { m_ServiceName = this.GetType().ToString(); } return m_ServiceName; } }

    bool m_IsServiceReady = false;
    public bool IsServiceReady { get { return this.m_IsServiceReady; } }
    #endregion

    #region Otras variables privadas

    StreamWriter file;
    #endregion

    #region otras referencias de servicios
    [Inject]
    TellaDor.Configuration.IConfiguration configuration;
    #endregion

    public void WriteTrace(IPersistent data) {
        Debug.Log("writting line: " + data.PersistentRepresentation);
        // Relies on Initialize having opened the file, since the writer field is null until then.
        file.WriteLine(data.PersistentRepresentation);
    }

    public void Dispose() {
        //https://stackoverflow.com/questions/4199584/csharp-destroying-an-instance-of-system-io-streamwriter-explicitly
        Debug.Log("Dispose " + (ServiceName));
        // The writer stays null if Initialize never ran or threw before opening it, so this check
        // lets Dispose run in every case.
        if (file != null) {
            file.Flush();
            file.Close();
        }
    }

    /// <summary>
    /// Metodo que se invoca en el momento de la inicializaci?n del servicio.
    /// </summary>
    [Inject]
    public void Initialize() {
        Debug.Log("Initialize " + (ServiceName));
        try {
            // The ready flag makes later calls no-ops once a file is open, so repeated
            // initialization does not open a second file.
            if (!m_IsServiceReady) {
                DateTime date = DateTime.Now;
                // The ffff specifier adds ten-thousandths of a second after the seconds, so two
                // starts in the same second still get different names unless they fall within the
                // same 0.1 ms.
                string fileName = configuration.GetStrValue("Configuration_TelemetryPath") + "/Telemetry_" + string.Format("{0:yyyyMMddHHmmssffff}", date) + ".txt";

                Debug.Log("Try to open persistent file in " + fileName);
                // The second argument is append: true, so an existing file with the same name is
                // extended rather than overwritten.
                file = new StreamWriter(fileName, true);

                Debug.Log("Service Ready: " + ServiceName);
                this.m_IsServiceReady = true;

                // Si se ha subscrito recibo la llamada.
                if (OnServiceReady != null) {
                    OnServiceReady.Invoke(this);
                }
            }
        } catch (Exception e) {
            Debug.LogException(e);
            Debug.LogError("Error initializing service " + (ServiceName));
            if (OnServiceFailed != null) {
                // Whatever exception was caught, the failure is reported with the telemetry group
                // and the file-not-found code, with the exception message as detail.
                OnServiceFailed.Invoke(this, ErrorCodes.GROUP_TELEMETRY, ErrorCodes.CODE_TELEMETRY_FILE_NOT_FOUND, e.Message);
            }
        }
    }


    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration) {

    }

    /// <summary>
    /// Metodo que se invoca cuando ha terminado el ejercicio
    /// </summary>
    public void OnExerciseEndInScene() {

    }

    /// <summary>
    /// Metodo que se invoca en la finalizaci?n de la escena.
    /// </summary>
    public void FinalizeInScene() {

    }
}
