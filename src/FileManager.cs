/*
 * Wraps System.IO for moving, copying, deleting and timestamping files and directories. Most
 * methods catch exceptions, log them through Unity's Debug, and report the outcome as a bool or an
 * empty result. A directory move that finds its target already present merges into it by recursing
 * through subfolders and files, then deletes the emptied source. Copies can pass each file through
 * Encryption.CreateEncryptedFile and can skip listed paths together with their .meta companions.
 * Last-write times serve as markers that helpers set and compare, and checksums concatenate
 * per-file SHA-256 hex strings over a directory tree.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

public static class FileManager
{

	/// <summary>
	/// A function that adds the files recursivily --> "/*/*"
	/// </summary>
	/// <returns>The intermediate repository paths.</returns>
	/// <param name="repositoryPaths">Repository paths.</param>
	static List<string> AddIntermediateRepositoryPaths(List<string> repositoryPaths, string baseDir)
	{
		List<string> fullListofDirectories = new List<string> ();
		foreach (string s in repositoryPaths) {
			fullListofDirectories = AddIntermediateRepositoryPaths (s, baseDir);
		}
		return fullListofDirectories;
	}


	/// <summary>
	/// A function that adds the files recursivily --> "/*/*"
	/// </summary>
	/// <returns>The intermediate repository paths.</returns>
	/// <param name="repositoryPath">Repository path.</param>
	public static List<string> AddIntermediateRepositoryPaths(string repositoryPath, string repositoryBasePath)
	{
		List<string> listofDirectories = new List<string>();
		List<string> listofresults = new List<string>();

		listofresults.Add (repositoryBasePath);
		// With base "root" and path "root/a/b", the split removes the base and both separators,
		// leaving ["root","a","b"]. The loop below then builds "root", "root\a" and "root\a\b".
		listofresults.AddRange(repositoryPath.Split(new string[] { repositoryBasePath, "\\", "/"}, System.StringSplitOptions.RemoveEmptyEntries));

		string partialdirectory = null;
		for (int i = 0; i < listofresults.Count; i++) {
			string m = listofresults [i];
			if (string.IsNullOrEmpty (partialdirectory)) {
				partialdirectory = m;
			} else {
				partialdirectory = partialdirectory + "\\" + m;
			} 
			// Only prefixes that do not exist yet are kept, in order from shallow to deep, so
			// creating them in sequence never needs a missing parent.
			if (!listofDirectories.Contains (partialdirectory)) 
				if (!Directory.Exists (partialdirectory)) 
					listofDirectories.Add (partialdirectory);
			
			
		}
		return listofDirectories;
	}


	/// <summary>
	/// Intermediates the paths.
	/// </summary>
	/// <returns>The paths.</returns>
	/// <param name="path">Path.</param>
	public static string[] IntermediatePaths(string path){
		// For "a/b/c" this gives ["\a","\a\b","\a\b\c"]. Every entry starts with a backslash
		// because pathsofar begins empty.
		string[] pathdata = path.Split (new string[]{"\\","/"}, System.StringSplitOptions.RemoveEmptyEntries);
		string[] intermediatepaths = new string[pathdata.Length];
		string pathsofar = "";
		for (int k = 0; k < pathdata.Length; k++) {
			intermediatepaths [k] = pathsofar+"\\"+pathdata [k];
			pathsofar = pathsofar + "\\" + pathdata [k];
		}
		return intermediatepaths;
	}

	/// <summary>
	/// Creates a directory with full path relative to rootpath, adding the subfolders recursive
	/// </summary>
	/// <returns><c>true</c>, if neer directory was created, <c>false</c> otherwise.</returns>
	/// <param name="path">Path.</param> needs to be without the RootPath
	/// <param name="rootPath">Root path.</param> is the root 
	private static bool CreateDirectory(string path, string rootPath) {
		// MoveDirectory passes an empty root, so each entry is a prefix of path itself.
		List<string> dirstocheck = AddIntermediateRepositoryPaths (path, rootPath); 
		foreach (string s in dirstocheck) {
			string rp = rootPath+s;
			if (!string.IsNullOrEmpty (rp)) {
				// Creation is attempted only while the full path is absent, and the first
				// exception stops the loop and returns false.
				if (!Directory.Exists (path)) {
					try {
						Directory.CreateDirectory (rp);
					} catch (System.Exception e) {
						Debug.LogError ("FileManager ERROR: CreateDirectory: " + e + ", "+e.StackTrace);
						return false;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Moves the directory.
	/// </summary>
	/// <returns><c>true</c>, if directory was moved, <c>false</c> otherwise.</returns>
	/// <param name="sourcePath">Source path.</param>
	/// <param name="targetPath">Target path.</param>
	public static bool MoveDirectory(string sourcePath, string targetPath, bool old=false){
		DirectoryInfo sourceDirectory = new DirectoryInfo(sourcePath);
		// A missing source counts as success because there is nothing to move.
		if (!Directory.Exists (sourcePath)) {
			return true;
		}
		if (!CreateDirectory (targetPath, "")) {
			return false;
		}
		

		if (sourceDirectory.Exists) {
			// An absent target lets the whole tree move in one call; an existing target is merged
			// into entry by entry in the else branch.
			if (!Directory.Exists (targetPath)) {
				try {
					sourceDirectory.MoveTo (targetPath);
				} catch (System.Exception e) {
					Debug.LogError ("FileManager ERROR MoveDirectory: " + e + ", "+e.StackTrace);
					// On a sharing violation naming a .tsn file, or whenever old is set, the
					// target is created and the move is retried with old false. Because the target
					// now exists, the retry takes the merge branch.
					if (old || (e.ToString ().ToLower ().Contains ("sharing violation") && e.ToString ().ToLower ().Contains (".tsn"))) {
						Directory.CreateDirectory (targetPath);
						return MoveDirectory (sourcePath, targetPath, false);
					} else
						return false;
				}
			} else {
				DirectoryInfo[] dirs = sourceDirectory.GetDirectories ();

				foreach (DirectoryInfo subdir in dirs) {
					// Subdirectories recurse with old at its default of false, while files inherit
					// the caller's old flag.
					if (!MoveDirectory (sourcePath + "/" + subdir.Name, targetPath + "/" + subdir.Name)) {
						return false;
					}
				}

				FileInfo[] files = sourceDirectory.GetFiles ();

				foreach (FileInfo file in files) {
					if (!MoveFile (sourcePath + "/" + file.Name, targetPath + "/" + file.Name, old)) {
						return false;
					}
				}
				try {
					// The source is deleted recursively, and only after every child has moved.
					sourceDirectory.Delete (true);
				} catch (System.Exception e) {
					Debug.LogError ("FileManager ERROR MoveDirectory: " + e + ", "+e.StackTrace);
					return false;
				}
			}
		} else {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Moves the file.
	/// </summary>
	/// <returns><c>true</c>, if file was moved, <c>false</c> otherwise.</returns>
	/// <param name="sourcePath">Source path.</param>
	/// <param name="targetPath">Target path.</param>
	public static bool MoveFile(string sourcePath, string targetPath, bool old=false){
		FileInfo sourceFile = new FileInfo(sourcePath);
		if (sourceFile.Exists) {
			try {
				if (File.Exists (targetPath)) {
					// An existing target is overwritten by copying and then deleting the source,
					// because FileInfo.MoveTo will not replace an existing file.
					sourceFile.CopyTo (targetPath, true);
					sourceFile.Delete ();
				} else {
					sourceFile.MoveTo (targetPath);
				}
			} catch (System.Exception e) {
				Debug.LogError ("FileManager ERROR MoveFile: " + e + ", "+e.StackTrace);
				// These failures are reported as success, so a directory move carries on past the
				// file.
				if (old || (e.ToString ().ToLower ().Contains ("sharing violation") && e.ToString ().ToLower ().Contains (".tsn")))
					return true;
				else
					return false;
			}
		} 
		// A missing source file also returns true.
		return true;
	}


	public static void ClearWorkingCopy(string absoluterepositoryPath){
		if (Directory.Exists (absoluterepositoryPath)) {
			string[] files = Directory.GetFiles (absoluterepositoryPath);
			foreach (string s in files) {
				// The test looks for ".svn" anywhere in the full path, and failures on single
				// entries are silently ignored.
				if (!s.Contains (".svn")) 
					try {
						File.Delete (s);
					} catch{
					}
			}
			string[] directories = Directory.GetDirectories (absoluterepositoryPath);
			foreach (string s in directories) {
				if (!s.Contains (".svn")) 
					try {
						Directory.Delete (s, true);
					} catch{
					}
			}
		}
	}

	public static void createintermediatefolders(string absoluterepositoryPath){
		string repositoryPath = absoluterepositoryPath;
		if (!string.IsNullOrEmpty (repositoryPath)) {
			if (!Directory.Exists (repositoryPath)) {
				Debug.Log ("Creating path " + repositoryPath);
				try {
					// Directory.CreateDirectory also creates any missing parent folders.
					Directory.CreateDirectory (repositoryPath);
				} catch (System.Exception e) {
					Debug.LogError ("FileManager ERROR createintermediatefolders: " + e);
				}
			}
		}
	}

	public static void DeprecateDirectory(string directory){
		try {
			// A fixed far-past write time makes isOlderThan treat this directory as older than any
			// other.
			System.DateTime timedate__ = new System.DateTime (1990, 1, 1);
			Directory.SetLastWriteTime (directory, timedate__);
		}catch{
		}
	}

	public static void setolderthan(string sourcedir, string targetdir){
		System.DateTime timedate_ = Directory.GetLastWriteTime (sourcedir);
		// The target gets the source's time plus five seconds, so isOlderThan(sourcedir,
		// targetdir) returns false afterwards.
		System.DateTime timedate2 = timedate_.AddSeconds (5);
		Directory.SetLastWriteTime (targetdir, timedate2);
	}

	/// <summary>
	/// Creates the file. Deprecated version, kept for backwards compatibility, the creates the default file and directory if it doesn't exists
	/// </summary>
	/// <param name="file">File.</param>
	/// <param name="content">Content.</param>
	/// <param name="thisone">If set to <c>true</c> this one.</param>
	public static void createFile(string file, string content, bool thisone){
		// The split uses only the last backslash. A path with no backslash makes LastIndexOf
		// return -1, and Substring(0, -1) throws.
		string filedirectory = file.Substring (0, file.LastIndexOf ("\\"));
		string filename = file.Substring (file.LastIndexOf ("\\") + 1);

		createFile (filedirectory, filename, content);
	}

	/// <summary>
	/// Creates the file.
	/// This version creates the directory if it does not exist
	/// </summary>
	/// <param name="path">Path.</param>
	/// <param name="name">Name.</param>
	/// <param name="content">Content.</param>
	public static void createFile(string path, string name, string content = ""){
		try{
			Debug.LogWarning ("FileManager createFile: trying to create "+path+"\\"+name);
			if (!Directory.Exists (path)) {
				Directory.CreateDirectory (path);
			}
			// File.Create creates or truncates the file, and Close releases its handle before
			// WriteAllText opens the same file.
			File.Create (path + "\\" + name).Close ();
			File.WriteAllText (path + "\\" + name, content);
		} catch (System.Exception e) {
			Debug.LogError ("FileManager ERROR createFile: " + e);
		}
	}

	public static void setolderthanFile(string sourcedir, string filepath){
		System.DateTime timedate_ = Directory.GetLastWriteTime (sourcedir);
		// Same marker as setolderthan, but the target is a file.
		System.DateTime timedate2 = timedate_.AddSeconds(5);
		File.SetLastWriteTime (filepath, timedate2);
	}

	public static string readRawFile (string path){
		return File.ReadAllText (path);
	}

	public static void seterror(string targetdir){
		// A fixed past timestamp used as a marker, separate from the one DeprecateDirectory sets.
		System.DateTime timedate2 = new System.DateTime(1710,10,10);
		Directory.SetLastWriteTime (targetdir, timedate2);
	}

	public static bool isOlderThan(string sourcedir, string targetdir){
		System.DateTime timetarget = Directory.GetLastWriteTime (targetdir);
		System.DateTime time_ = Directory.GetLastWriteTime (sourcedir);
		// True only when the target's write time is strictly earlier than the source's; equal
		// times give false.
		return timetarget.CompareTo (time_)<0;
	}

	public static bool isOlderThanFile(string sourcedir, string targetfile){
		System.DateTime timetarget = File.GetLastWriteTime (targetfile);
		System.DateTime time_ = Directory.GetLastWriteTime (sourcedir);
		Debug.Log (targetfile+": "+timetarget);
		Debug.Log (sourcedir+": "+time_);
		// The file's time is compared against a directory's time, and both are logged first.
		return timetarget.CompareTo (time_)<0;

	}

	#region DirectoryTools
	public static bool existDirectory (string path)
	{
		try{
			return Directory.Exists(path);
		}catch{
			return false;
		}
	}

	public static bool CreateDirectory(string path)
	{
		try{
			// Forward slashes become backslashes before the directory chain is created.
			Directory.CreateDirectory(path.Replace("/","\\"));
			return true;
		}catch{
			return false;
		}
	}

	public static bool DeleteDirectory(string path)
	{
		try{
			Directory.Delete(path, true);
			return true;
		} catch {
			return false;
		}
	}
	#endregion

	#region FileTools
	public static bool existFile (string path)
	{
		try{
			return File.Exists(path);
		}catch{
			return false;
		}
	}
	public static string[] readFile(string path)
	{
		string text=System.IO.File.ReadAllText(path);
		// Removing carriage returns makes CRLF and LF files split alike. "a\r\nb\r\n" gives
		// ["a","b",""], with the trailing newline producing a final empty entry.
		text = text.Replace ("\r", "");
		string[] bbdd_records = text.Split(new string[]{ "\n" },  System.StringSplitOptions.None);
		return bbdd_records;
	}
	public static string readline (string path, int line = 0)
	{
		string readtext = string.Empty;
		System.IO.StreamReader file = new System.IO.StreamReader(path);
		// The loop reads line+1 lines and returns the last one, which is the zero-based line. If
		// the file is shorter, ReadLine returns null.
		for (int k = 0; k <= line; k++)
		readtext = file.ReadLine();
		file.Close();
		return readtext;
	}
	public static bool copyFile(string sourcepath, string destinationpath)
	{
		// Separators are normalized to backslashes and doubled backslashes are collapsed, so the
		// parent folder can be cut at the last backslash.
		sourcepath = sourcepath.Replace("/","\\").Replace ("\\\\","\\");
		destinationpath = destinationpath.Replace("/","\\").Replace ("\\\\","\\");
		try{
			// The parent folder is created when missing, and an existing destination is deleted
			// first because File.Copy without overwrite throws.
			if (!existDirectory (destinationpath.Remove (destinationpath.LastIndexOf ("\\"), destinationpath.Length - destinationpath.LastIndexOf ("\\")))) {
				CreateDirectory (destinationpath.Remove (destinationpath.LastIndexOf ("\\"), destinationpath.Length - destinationpath.LastIndexOf ("\\")));
			}
			if(existFile(destinationpath))
				DeleteFile(destinationpath);
			File.Copy(sourcepath,destinationpath);
			return true;
		}catch(System.Exception){
			return false;
		}
	}
	public static bool DeleteFile(string path)
	{
		try{
			if(existFile(path)){
				File.Delete(path);
				return true;
			}
			// Returns false both when the file is absent and when deletion throws.
			return false;
		}catch{
			return false;
		}
	}

	#endregion

	public static string[] ObtainFilesInADirectory (string path, string pattern ="", SearchOption searchoption = SearchOption.AllDirectories)
	{
		string[] Files;
		// Without a pattern only top-level files are listed and searchoption is ignored. With a
		// pattern, searchoption applies and defaults to AllDirectories. Either way an error yields
		// an empty array.
		if (string.IsNullOrEmpty (pattern)) {
			try {
				Files = Directory.GetFiles (path);
			} catch {
				Files = new string[0];
			}
		} else {
			try {
				Files = Directory.GetFiles (path, pattern, searchoption);
			} catch {
				Files = new string[0];
			}
		}
		return Files;
	}
	public static string[] ObtainSubDirectories (string path)
	{
		try{
			string[] Files = Directory.GetDirectories(path);
			return Files;
		} catch (System.Exception){
			return new string[0];
		}
	}

	public static void deleteFilesInaDirectory (string path, string filter = "")
	{
		try{
			DirectoryInfo directoryInfo = new DirectoryInfo(path);
			foreach (FileInfo file in directoryInfo.GetFiles()){
				// The filter is a substring match on the file name, and only top-level files are
				// touched.
				if(string.IsNullOrEmpty(filter))
					file.Delete();
				else if (file.Name.Contains(filter)) file.Delete();
			}
		} catch (System.SystemException e){
			Debug.LogError("ERROR deleteFilesInaDirectory: "+e+", "+e.StackTrace);
		}
	}

	/// <summary>
	/// Directories the copy.
	/// </summary>
	/// <param name="sourceDirName">Source dir name.</param>
	/// <param name="destDirName">Destiny dir name.</param>
	/// <param name="copySubDirs">If set to <c>true</c> copy sub dirs.</param>
	public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, bool encrypt = false)
	{
		// A missing source is logged and skipped without throwing.
		if (!Directory.Exists (sourceDirName)) {
			Debug.LogWarning ("<color=red>" + sourceDirName + " no se encuentra el directorio</color>");
			return;
		}

		DirectoryInfo dir = new DirectoryInfo(sourceDirName);
		DirectoryInfo[] dirs = dir.GetDirectories();

		if (!dir.Exists)
		{
			throw new DirectoryNotFoundException
				("Source directory does not exist or could not be found: " + sourceDirName);
		}

		if (!Directory.Exists(destDirName))
		{
					Directory.CreateDirectory(destDirName);
		}

		FileInfo[] files = dir.GetFiles ();

		foreach (FileInfo file in files)
		{
			string tempPath =  Path.Combine(destDirName, file.Name);
			// In encrypt mode the file is written under the same name. An empty file produces no
			// output there, because EncryptStringToBytes_Aes rejects empty text and
			// CreateEncryptedFile returns false.
			if (encrypt) {
				Encryption.CreateEncryptedFile (file.FullName, tempPath);
			} else {
				copyFile (file.FullName, tempPath);
			}
		}

		if (copySubDirs)
		{
			foreach (DirectoryInfo subdir in dirs)
			{
				string tempPath =  Path.Combine(destDirName, subdir.Name);
				DirectoryCopy(subdir.FullName, tempPath, copySubDirs, encrypt);
			}
		}
	}

	/// <summary>
	/// Directories the copy.
	/// </summary>
	/// <param name="sourceDirName">Source dir name.</param>
	/// <param name="destDirName">Destiny dir name.</param>
	/// <param name="copySubDirs">If set to <c>true</c> copy sub dirs.</param>
	/// <param name="filterpaths">Filter Paths indicates the full path of the files to be filtered out from the search</param>

	public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, System.Collections.Generic.List<string> filterpaths, bool encrypt = false)
	{
		if (!Directory.Exists (sourceDirName)) {
			Debug.LogWarning ("<color=red>" + sourceDirName + " no se encuentra el directorio</color>");
			return;
		}

		DirectoryInfo dir = new DirectoryInfo(sourceDirName);
		DirectoryInfo[] dirs = dir.GetDirectories();

		if (!dir.Exists)
		{
			throw new DirectoryNotFoundException
				("Source directory does not exist or could not be found: " + sourceDirName);
		}

		if (!Directory.Exists(destDirName))
		{
			Directory.CreateDirectory(destDirName);
		}

		FileInfo[] files = dir.GetFiles ();

		foreach (FileInfo file in files)
		{
			//checkear primero si el fichero esta o no en la lista de filter paths
			bool filterpath = false;
			// Every path containing ".meta" is skipped here. Filter entries match
			// case-insensitively against a file's full path or its .meta companion.
			if (!file.FullName.ToLower().Contains(".meta")) {

				foreach (string s in filterpaths) {
					// FileInfo expands each filter entry to a full path, so relative entries
					// resolve against the current directory.
					FileInfo finfo = new FileInfo (s);
					if (finfo.FullName.ToLower ().Equals (file.FullName.ToLower()) || (finfo.FullName.ToLower () + ".meta").Equals (file.FullName.ToLower ())) {
						filterpath = true;
						break;
					}
				}
				if (!filterpath) {
					string tempPath = Path.Combine (destDirName, file.Name);
					if (encrypt) {
						Encryption.CreateEncryptedFile (file.FullName, tempPath);
					} else {
						copyFile (file.FullName, tempPath);
					}
				}
			}
		}

		if (copySubDirs)
		{
			foreach (DirectoryInfo subdir in dirs)
			{
				bool filterpath = false;
				foreach (string s in filterpaths) {
					DirectoryInfo finfo = new DirectoryInfo (s);
					if (finfo.FullName.ToLower ().Equals (subdir.FullName.ToLower ()) || (finfo.FullName.ToLower () + ".meta").Equals (subdir.FullName.ToLower ())) {
						filterpath = true;
						break;
					}
				}
				if (!filterpath) {
					// Subpaths are joined with a backslash, and the same filter list passes down
					// every level.
					DirectoryCopy (subdir.FullName, destDirName + "\\" + subdir.Name, copySubDirs, filterpaths, encrypt);
				}
			}
		}
	}

	/// <summary>
	/// Lists full paths of files and folders below dirPath, without dirPath itself. Each level's
	/// files come before its subfolders, and a path containing filter contributes nothing,
	/// including its subtree.
	/// </summary>
	public static string[] ObtainAllDirectories(string dirPath, string filter=".svn")
	{
		List<string> result=new List<string>();
		DirectoryInfo info=new DirectoryInfo(dirPath);

		if(!dirPath.Contains(filter)){
			foreach(FileInfo file in info.GetFiles())
			{
				result.Add(file.FullName);
			}
			
			foreach (DirectoryInfo subdir in info.GetDirectories())
			{
				result.Add(subdir.FullName);
				result.AddRange(ObtainAllDirectories( subdir.FullName, filter ));
			}
		}
		
		return result.ToArray();
	}

	/// <summary>
	/// Any SystemException gives an empty string, the same result an empty directory gives.
	/// </summary>
	public static string createCheckSum(string pathtobechecked, string VersionFileName, bool recursive = true){
		try{
			return GetDirectoryCheckSum(pathtobechecked, VersionFileName, recursive);
		} catch (System.SystemException e){
			Debug.LogError("Filemanager: ERROR creating CheckSum: "+e+", "+e.StackTrace);
			return string.Empty;
		}
	}

	/// <summary>
	/// Gets the directory checkSum.
	/// </summary>
	/// <returns>The directory check sum.</returns>
	/// <param name="directory">Directory.</param>
	/// <param name="recursive">If set to <c>true</c>, it makes the operation recursively layer by layer</param>
	public static string GetDirectoryCheckSum(string directory, string VersionFileName, bool recursive=true)
	{
		string result = "";
		DirectoryInfo directoryInfo;
		try{
			directoryInfo  = new DirectoryInfo( directory );
		} catch (System.Exception e){
			Debug.LogError("ERROR GetDirectoryCheckSum: "+e+", "+e.StackTrace);
			return result;
		}
		
		FileInfo[]   filesInDir   = directoryInfo.GetFiles();
		DirectoryInfo[] dirsInDir = directoryInfo.GetDirectories();
		
		
		// Subfolder digests come first, then this level's files. The result is a plain
		// concatenation, so two files give 128 hex characters.
		if( recursive ) {
			foreach( DirectoryInfo subDir in dirsInDir ) {
				if (!subDir.Name.Contains(".svn")){
					result += GetDirectoryCheckSum( subDir.FullName , VersionFileName, true);
				}
			}
		}
		
		foreach( FileInfo file in filesInDir ) {
			// Files whose name contains VersionFileName are left out, so the file that stores the
			// checksum does not affect it.
			if(!file.Name.Contains(VersionFileName)){
				result += GetChecksum(file);
			}
		}
		
		return result;
	}

	/// <summary>
	/// Gets the checksum of a file.
	/// </summary>
	/// <returns>The checksum.</returns>
	/// <param name="fileinfo">Fileinfo.</param>
	public static string GetChecksum(FileInfo fileinfo){
		// FileShare.ReadWrite lets hashing proceed while other handles have the file open for
		// writing.
		FileStream fileStream = fileinfo.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		fileStream.Position = 0;
		byte[] checkSum = new System.Security.Cryptography.SHA256Managed().ComputeHash(fileStream);
		fileStream.Close();
		
		// The 32-byte digest becomes 64 uppercase hex characters once the dashes are removed.
		return System.BitConverter.ToString(checkSum).Replace("-", string.Empty);
		
	}
}
