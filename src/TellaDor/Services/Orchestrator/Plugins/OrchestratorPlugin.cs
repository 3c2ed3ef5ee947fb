/*
 * Gives every plugin the three events the orchestrator listens to, plus protected helpers that log
 * and then raise them. A subclass ends its Initialize by calling PluginInitialized or PluginError,
 * either at once or later from a callback. It reaches PluginDisposed through base.Dispose.
 */
using TellaDor.HUD;
using UnityEngine;

namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Base of the scene orchestrator's plugins: the events through which a plugin tells the orchestrator that
    /// it is initialized, disposed, or has failed.
    /// </summary>
    public abstract class OrchestratorPlugin : IOrchestratorPlugin
    {
        public event OrchestratorPluginEvent OnPluginInitialized;
        public event OrchestratorPluginEvent OnPluginDisposed;
        public event OrchestratorPluginErrorEvent OnPluginError;

        /// <summary>
        /// This is the concrete subclass's name, so each log line shows which plugin wrote it.
        /// </summary>
        protected string logTag
        {
            get { return GetType().Name; }
        }

        public abstract void Initialize(IHUDMessage progressMessage);

        public virtual void Dispose()
        {
            PluginDisposed();
        }

        protected void PluginInitialized()
        {
            Debug.Log(logTag + " Plugin initialized");
            // An event with no subscribers is null, so the check avoids a NullReferenceException.
            if (OnPluginInitialized != null)
            {
                OnPluginInitialized(this);
            }
        }

        protected void PluginDisposed()
        {
            Debug.Log(logTag + " Plugin disposed");
            if (OnPluginDisposed != null)
            {
                OnPluginDisposed(this);
            }
        }

        protected void PluginError(int groupCode, int errorCode, string reason)
        {
            // The reason is logged as an error even when no one is subscribed to OnPluginError.
            Debug.LogError(logTag + " " + reason);
            if (OnPluginError != null)
            {
                OnPluginError(groupCode, errorCode, reason);
            }
        }
    }
}
