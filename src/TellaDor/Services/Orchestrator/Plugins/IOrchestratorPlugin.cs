using TellaDor.HUD;
using System;
using TellaDor.Services.Orchestrator.Plugins.Development;

namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Passes the plugin itself, so one handler can serve several plugins.
    /// </summary>
    public delegate void OrchestratorPluginEvent(IOrchestratorPlugin plugin);
    /// <summary>
    /// Same group code, error code and reason shape as LoadFailed and ServiceInitializationFailed.
    /// </summary>
    public delegate void OrchestratorPluginErrorEvent(Int32 groupCode, Int32 errorCode, string reason);

    /// <summary>
    /// Interface for a DI services pool (source, authentication, etc).
    /// </summary>
    public interface IOrchestratorPlugin
    {
        /// <summary>
        /// When the plugin is initialized.
        /// </summary>
        event OrchestratorPluginEvent OnPluginInitialized;

        /// <summary>
        /// When the plugin is destroyed.
        /// </summary>
        event OrchestratorPluginEvent OnPluginDisposed;

        /// <summary>
        /// When the plugin process fails.
        /// </summary>
        event OrchestratorPluginErrorEvent OnPluginError;

        /// <summary>
        /// Initializes a pool manager for the services
        /// </summary>
        /// <param name="progressMessage"></param>
        void Initialize(IHUDMessage progressMessage);

        /// <summary>
        /// Clears the services pool and invokes the onUnregister event.
        /// </summary>
        void Dispose();
    }
}
