/*
 * Global service contract for remote replays addressed by IP. It reloads folder info with a
 * completion callback, lists sessions, and downloads one session by id.
 */
using System.Collections.Generic;
using TellaDor.Services.RemoteFile;
namespace TellaDor.Services {
    public interface IRemoteFileService : IGlobalService {
        void ReloadRemoteFolderInfo(string ip, System.Action onInfoReloaded);
        List<SessionInfo> GetAllRemoteReplays(string ip);
        RemoteFileDownloadPaths DownloadRemoteReplay(string ip, string sid);
    }
}
