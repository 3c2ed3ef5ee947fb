/*
 * Global service that prepares replay session listings and downloads through RemoteFileManager.
 * GlobalInitialization deletes earlier downloads on PI products, then rewrites the local session
 * info file. The service is marked ready only when that write's callback runs. Each remote call
 * opens an impersonation scope with the configured logon for the target path, so file access on
 * that share runs under those credentials.
 */
using System.Collections.Generic;
using Zenject;

namespace TellaDor.Services.RemoteFile
{
    public class RemoteFileService : IRemoteFileService, IGlobalService, IService
    {
        #region AGX Members

        [Inject]
        private RemoteFileManager remoteFile;
        [Inject]
        private IContextService context;
        [Inject]
        TellaDor.Configuration.IConfiguration configuration;

        public string ServiceName { get; private set; }

        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        #endregion

        #region AGX Methods
        public void GlobalInitialization()
        {
            if (configuration.ProductModel.IsPI)
            {
                // Only products flagged IsPI clear earlier copies at startup; other products keep
                // them.
                remoteFile.DeleteAllDownloads();
            }
		    // Passing true rebuilds the info file even when one already exists, so readiness waits
		    // for that rebuild to finish.
		    remoteFile.WriteLocalFolderInfo(OnLocalFolderOverWritten, true);
        }

        public void ReloadRemoteFolderInfo(string ip, System.Action onInfoReloaded) {
            // Disposing the returned impersonation ends it when this block exits.
            using (SimpleImpersonation.Impersonation.LogonUser(remoteFile.GetDirectoryPath(ip), configuration.ProductModel.ProductConfigurationLogonFileName, configuration.ProductModel.ProductConfigurationLogonFilePassword, SimpleImpersonation.LogonType.NewCredentials))
            {
                remoteFile.WriteRemoteFolderInfo(ip, onInfoReloaded, true);
            }
		}

		public List<SessionInfo> GetAllRemoteReplays(string ip)
		{
		    using (SimpleImpersonation.Impersonation.LogonUser(remoteFile.GetDirectoryPath(ip), configuration.ProductModel.ProductConfigurationLogonFileName, configuration.ProductModel.ProductConfigurationLogonFilePassword, SimpleImpersonation.LogonType.NewCredentials))
		    {
		        // The whole list is read and parsed inside the impersonation scope before it is
		        // returned.
		        return remoteFile.GetRemoteFolderInfo(ip);
            }
		}
		
		public RemoteFileDownloadPaths DownloadRemoteReplay(string ip, string sid)
		{
		    using (SimpleImpersonation.Impersonation.LogonUser(remoteFile.GetDirectoryPath(ip), configuration.ProductModel.ProductConfigurationLogonFileName, configuration.ProductModel.ProductConfigurationLogonFilePassword, SimpleImpersonation.LogonType.NewCredentials))
		    {
		        // Copies the session's files into the local temp folder while the scope is open
		        // and returns their local paths.
		        return remoteFile.DownloadRemoteReplayFile(ip, sid);
            }
		}
		
		/// <summary>
		/// Callback for the local info write. Readiness is set before the event is raised, so
		/// handlers already see IsServiceReady as true.
		/// </summary>
		private void OnLocalFolderOverWritten()
		{
			IsServiceReady = true;
			OnServiceReady(this);
		}

        #endregion
    }
}
