using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor.Services.Replay;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.RemoteFile
{
    /// <summary>
    /// Implementa la lectura/descarga remota de los archivos Replay (v2)
    /// </summary>
	public class RemoteFileManager
    {
        #region AGX Members

	    [Inject] private ReplayFileManager replayFile;
	    [Inject] private ICoroutineService coroutineService;
	    [Inject] private IGUIService guiService;
	    [Inject] private ILocalizationService localizationService;
	    
	    [Inject] private ErrorGUIControlSignal _errorGuiControlSignal;

	    #endregion
        
        #region Local Replay

        /// <summary>
		/// Obtiene los archivos remotos en la ubicación local
		/// </summary>
		public List<FileInfo> GetLocalReplayFiles() {
			return GetRemoteReplayFiles(RemoteFileConstants.LOCAL_DIRECTORY);
		}
        #endregion

        #region Remote Replay

        /// <summary>
		/// Obtiene los archivos remotos de un equipo por su IP
		/// </summary>
		public List<FileInfo> GetRemoteReplayFiles(string ip) {
			return GetFiles(GetDirectoryInfo(ip), RemoteFileConstants.REPLAY_FILE_BASE);
		}
        /// <summary>
        /// Realiza la descarga de un archivo Replay desde el equipo local (para pruebas en local únicamente)
        /// </summary>
        public RemoteFileDownloadPaths DownloadLocalReplayFile(string sid) {
		    return DownloadRemoteReplayFile(RemoteFileConstants.LOCAL_DIRECTORY, sid);
		}
		/// <summary>
		/// The sid filter matches replay and telemetry files alike, and AddPath sorts them by
		/// prefix. A copy already in COPY_PATH is reused, not refreshed.
		/// </summary>
		public RemoteFileDownloadPaths DownloadRemoteReplayFile(string ip, string sid)
		{
		    RemoteFileDownloadPaths result = new RemoteFileDownloadPaths();
		    List<FileInfo> list = GetFiles(GetDirectoryInfo(ip), sid);
        
		    foreach(var f in list)
		    {
		        string tempFilename = RemoteFileConstants.COPY_PATH + f.Name;
                if (!File.Exists(tempFilename)) {
                    f.CopyTo(tempFilename);
                }   
                result.AddPath(tempFilename);
		    }
		
		    return result;
		}
        /// <summary>
        /// Elimina todos los archivos de la carpeta original de descargas
        /// </summary>
		public void DeleteAllDownloads()
		{
		    // Deletes only files whose names contain the replay or telemetry prefix.
		    DirectoryInfo info = new DirectoryInfo(RemoteFileConstants.COPY_PATH);
		
            List<FileInfo> listReplay = GetFiles(info, RemoteFileConstants.REPLAY_FILE_BASE);
		    listReplay.AddRange(GetFiles(info, RemoteFileConstants.TELEMETRY_FILE_BASE));
		
		    foreach(var f in listReplay)
		    {
		        f.Delete();
		    }
		}

		#endregion

        #region Folder info

        /// <summary>
		/// Escribe un archivo con toda la información de los Replays actuales para estos acceder de una forma más rápida
		/// </summary>
		public void WriteLocalFolderInfo(System.Action onRemoteFolderWritten, bool force) {
			WriteRemoteFolderInfo(RemoteFileConstants.LOCAL_DIRECTORY, onRemoteFolderWritten, force);
		}
		
		/// <summary>
		/// With force false and an info file already present, the callback runs synchronously.
		/// Otherwise it runs when the coroutine finishes.
		/// </summary>
		public void WriteRemoteFolderInfo(string ip, System.Action onRemoteFolderWritten, bool force)
		{
		    if(!force && GetRemoteFolderInfo(ip).Count > 0)
		    {
		        onRemoteFolderWritten();
		        return;
		    }
		    
		    coroutineService.StartCoroutine(this, WriteFolderInfoAsync(ip, onRemoteFolderWritten));
		}

        private IEnumerator<float> WriteFolderInfoAsync(string ip, System.Action onFolderInfoWritten)
		{
		    List<FileInfo> list = GetRemoteReplayFiles(ip);
		
		    // StreamWriter truncates any info file that is already there.
		    using (StreamWriter file = new StreamWriter($"{GetDirectoryPath(ip)}/{RemoteFileConstants.INFO_FILENAME}"))
		    {
		        foreach(var f in list)
		        {
		            SessionInfo info = new SessionInfo();
		            if (replayFile.ReadHeaderAndClose(f.FullName, out info))
		            {
		                // Six fields in this order; GetRemoteFolderInfo drops any line that does
		                // not split into exactly six.
		                file.WriteLine($"{GetSessionID(f.Name)}{RemoteFileConstants.INFO_SEPARATOR}{info.Date}{RemoteFileConstants.INFO_SEPARATOR}{info.Hour}{RemoteFileConstants.INFO_SEPARATOR}{info.StudentName}{RemoteFileConstants.INFO_SEPARATOR}{info.Scenery}{RemoteFileConstants.INFO_SEPARATOR}{info.Vehicle}");
                        
		                //Es un proceso estático, se pausará la carga hasta que termine
                        yield return CoroutineUtils.WaitForTheNextFrame(); //FRAME FRIENDLY
		            }
		        }
		    }
            //Se espera 1 frame por si se ha de borrar el archivo para escribirlo de nuevo
            yield return CoroutineUtils.WaitForTheNextFrame(); //FRAME FRIENDLY
		    
            coroutineService.StopAllCoroutines(this);
            
		    onFolderInfoWritten();
		}
		
		/// <summary>
		/// Obtiene toda la información por sesión en el almacenamiento local
		/// </summary>
		public List<SessionInfo> GetLocalFolderInfo() {
			return GetRemoteFolderInfo(RemoteFileConstants.LOCAL_DIRECTORY);
		}
		/// <summary>
		/// Obtiene toda la información por sesión en el almacenamiento remoto
		/// </summary>
		public List<SessionInfo> GetRemoteFolderInfo(string ip)
		{
		    List<SessionInfo> list = new List<SessionInfo>();
		
		    // The filter is a substring match, so every file whose name contains Info.txt is
		    // parsed. With no match the list is empty.
		    List<FileInfo> folderinfoList = GetFiles(GetDirectoryInfo(ip), RemoteFileConstants.INFO_FILENAME);
		    
            foreach (var folderinfo in folderinfoList)
            {
                using (StreamReader file = new StreamReader(folderinfo.FullName))
                {
                    while (!file.EndOfStream)
                    {
                        string[] parsedData = file.ReadLine().Split(new char[] {RemoteFileConstants.INFO_SEPARATOR});
	
                        // Lines with any other field count, such as a student name containing ';',
                        // are skipped without notice.
                        if (parsedData.Length == 6) {
                            list.Add(new SessionInfo(parsedData[0], parsedData[1], parsedData[2], parsedData[3], parsedData[4], parsedData[5]));
                        }
                    }
                }
            }
		    
		    return list;
		}

		#endregion

        #region Base methods

        /// <summary>
		/// Obtiene el directorio en el cuál se almacenan los archivos Reply
		/// </summary>
		DirectoryInfo GetDirectoryInfo(string ip)
		{
		    string path = GetDirectoryPath(ip);
            // Only local folders are created. A missing remote folder makes GetFiles raise
            // DirectoryNotFoundException, which is an IOException: it is reported and an empty
            // list comes back.
            if (!Directory.Exists(path) && path.Contains(RemoteFileConstants.LOCAL_DIRECTORY)) {
                Directory.CreateDirectory(path);
            }
		
		    return new DirectoryInfo(path);
		}

	    public string GetDirectoryPath(string ip)
	    {
	        string path = RemoteFileConstants.REPLAY_PATH.Replace(RemoteFileConstants.REPLAY_PATH_REPLACE_KEY, ip);
	        if (!ip.Contains(RemoteFileConstants.LOCAL_DIRECTORY))
	        {
	            path = @"\\" + path;    
	        }
	        return path;
	    }
		/// <summary>
		/// Obtiene la lista de los archivos enel directorio especificado
		/// </summary>
		List<FileInfo> GetFiles(DirectoryInfo info, string filter)
		{
		    // The wildcards turn the filter into a substring match: "replay_" becomes "*replay_*".
		    filter = $"*{filter}*";

		    List<FileInfo> list = new List<FileInfo>();

		    try
		    {
		        list = info.GetFiles(filter).ToList();
		    }
		    catch (IOException e)
		    {
		        // Only IOException is caught; others, such as UnauthorizedAccessException,
		        // propagate to the caller.
		        _errorGuiControlSignal.Fire(e.Message);
		    }

		    return list;
		}

        #endregion

        #region Getters

        /// <summary>
        /// Returns the text between the first '_' and the first '.': "replay_42.dat" gives "42". A
        /// name with no '.' throws ArgumentOutOfRangeException.
        /// </summary>
        public static string GetSessionID(string name) {
			int i1 = name.IndexOf("_") + 1;
			return name.Substring(i1, name.IndexOf(".") - i1);
		}

		#endregion
	}
}
