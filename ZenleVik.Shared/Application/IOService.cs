namespace ZenleVik.Shared.Application
{
	using System;
	using System.Collections.Generic;
	using System.Configuration;
	using System.IO;

	using ZenleVik.Shared.Classes;

	/// <summary>
	/// Provides Input/Output functionality for the Application. Saving application files and retrieving images and data
	/// </summary>
	public class IOService
	{
		#region Fields
		// Base program directory
		private static readonly string BaseProgramDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + ConfigurationManager.AppSettings["BaseApplicationDirectory"];

		// Local directory
		private static readonly string LocalPath = AppDomain.CurrentDomain.BaseDirectory + "\\Data\\" + ConfigurationManager.AppSettings["BaseApplicationDirectory"];

		#endregion

		#region Constants
		// File extension to use for each file
		public const string FILE_EXTENSION = ".jpg";

		#endregion

		/// <summary>
		/// Returns the local Data folder when the StoreDataLocally setting is true, otherwise the
		/// common application data folder. A missing setting reads as false; any value other than
		/// true or false makes Convert.ToBoolean throw FormatException.
		/// </summary>
		public static string GetBasePath()
		{
			if (Convert.ToBoolean(ConfigurationManager.AppSettings["StoreDataLocally"]))
			{
				return LocalPath;
			}

			return BaseProgramDataPath;
		}

		#region Public Methods

		/// <summary>
		/// Creates a directory at specified path. Will try to recursively make all the directories contained in the path
		/// </summary>
		/// <param name="directoryPath">Path to create</param>
		public static void CreateDirectory(string directoryPath)
		{
			// Create the directory path if it doesn't already exist
			if (!Directory.Exists(directoryPath))
			{
				// Directory.CreateDirectory also creates every missing parent folder in the path.
				Directory.CreateDirectory(directoryPath);
			}
		}

		/// <summary>
		/// Gets the file directory path in which to save the file. Normally within the file directory subdirectory.
		/// </summary>
		/// <param name="subDirectories">Subdirectory sub path</param>
		/// <returns></returns>
		public string GetFileDirectoryPath(string subDirectories)
		{
			// Get full path and then append subDirectories path on it
			string path = GetBasePath();

			// Add sub directories
			if (!string.IsNullOrWhiteSpace(subDirectories))
			{
				// Empty or whitespace subdirectories return the base path unchanged. For example,
				// base "C:\ProgramData\App" with "Images\Cards" gives
				// "C:\ProgramData\App\Images\Cards".
				path += "\\" + subDirectories;
			}

			return path;
		}

		/// <summary>
		/// Create a file at the specified path with the specified filename
		/// </summary>
		/// <param name="directoryPath">File directory path</param>
		/// <param name="filename">Filename of the file</param>
		/// <param name="fileToSave">File to save as byte array</param>
		/// <returns>Path to the saved file</returns>
		public string CreateFileWithPath(string directoryPath, string filename, byte[] fileToSave)
		{
			// FileMode.Create replaces an existing file of the same name. The filename is used as
			// given, without sanitising.
			return WriteFileWithPath(directoryPath, filename, fileToSave, FileMode.Create);
		}

		/// <summary>
		/// Create a file with the specified subdirectories and filename
		/// </summary>
		/// <param name="subDirectories">Subdirectories to put the file in in the FileDirectory</param>
		/// <param name="filename">Filename of the file</param>
		/// <param name="fileToSave">File to save as byte array</param>
		/// <returns>Path to the saved file</returns>
		public string CreateFile(string subDirectories, string filename, byte[] fileToSave)
		{
			// The filename is sanitised and the directory created before writing, and an existing
			// file is overwritten.
			return WriteFile(subDirectories, filename, fileToSave, FileMode.Create);
		}

		/// <summary>
		/// Create a file with the specified text contents
		/// </summary>
		/// <param name="subDirectories">Subdirectories to put the file in in the FileDirectory</param>
		/// <param name="filename">Filename of the file</param>
		/// <param name="fileContents">File contents to write</param>
		public string CreateFile(string subDirectories, string filename, string fileContents)
		{
			// The target directory is created if it doesn't exist yet, as the byte overload does.
			return WriteTextFile(subDirectories, filename, fileContents);
		}

		/// <summary>
		/// Copy a file from one path to another. Will also sanitise the filename
		/// </summary>
		/// <param name="originalFilePath">Original file path</param>
		/// <param name="moduleName">Module Name</param>
		/// <param name="subDirectories">Subdirectories to put the file in in the FileDirectory</param>
		/// <param name="filename">Filename of the file</param>
		/// <returns></returns>
		public string CopyFile(string originalFilePath, string moduleName, string subDirectories, string filename)
		{
			filename = this.SanitiseFilename(filename);
			string directoryPath = this.GetFileDirectoryPath(subDirectories);

			// Create the directory path if it doesnt already exist
			CreateDirectory(directoryPath);

			// path to write the file
			string newPath = directoryPath + "\\" + filename;

			// Overwrite is on, so an existing file at the destination is replaced.
			File.Copy(originalFilePath, newPath, true);

			return newPath;
		}

		/// <summary>
		/// Paths are used exactly as given: no sanitising, no directory creation, and an existing
		/// destination is overwritten.
		/// </summary>
		public string CopyFile(string originalFilePath, string destinationFilePath)
		{
			File.Copy(originalFilePath, destinationFilePath, true);
			return destinationFilePath;
		}

		/// <summary>
		/// Check to see if the file is an application file. Only application files can be deleted using the file service
		/// </summary>
		/// <param name="filePath">Full file path</param>
		/// <returns></returns>
		public bool IsApplicationFile(string filePath)
		{
			// The base path is read again on every call, so changing StoreDataLocally changes
			// which files count as application files. Both paths are made full first, so ".."
			// segments and a sibling folder that shares the name's start don't count. The
			// comparison ignores case.
			string basePath = Path.GetFullPath(GetBasePath()).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath(filePath).StartsWith(basePath, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Gets the filename of the file path specified.
		/// </summary>
		/// <param name="filePath">Path to the file</param>
		/// <param name="withExtension">Whether to include the file extension at the end or not</param>
		/// <returns></returns>
		public string GetFilename(string filePath, bool withExtension = true)
		{
			FileInfo fileInfo = new FileInfo(filePath);

			if (fileInfo == null)
			{
				throw new InvalidOperationException("File does not exist");
			}

			string filename = fileInfo.Name;

			if (!withExtension)
			{
				// Strips the extension from the end of the name. For example, "cat.jpg" becomes "cat".
				filename = Path.GetFileNameWithoutExtension(filename);
			}

			return filename;
		}

		/// <summary>
		/// Delete the file at the specified path
		/// </summary>
		/// <param name="filePath">Path to the file to delete</param>
		public void DeleteFile(string filePath)
		{
			// Only delete the file if it is an application file and if it exists
			if (!string.IsNullOrWhiteSpace(filePath) && this.Exists(filePath) && this.IsApplicationFile(filePath))
			{
				// Deletion only happens for a non-empty path that exists under the base path.
				// Anything else is ignored silently.
				File.Delete(filePath);
			}
		}

		/// <summary>
		/// Determine whether a file exists for the specified subdirectories and filename
		/// </summary>
		/// <param name="subDirectories">Subdirectories of the file</param>
		/// <param name="filename">Filename of the file</param>
		/// <returns></returns>
		public bool Exists(string subDirectories, string filename)
		{
			string directoryPath = GetFileDirectoryPath(subDirectories);

			// FileInfo accepts the forward slash as a separator on Windows.
			return Exists(directoryPath + "/" + filename);
		}

		public bool Exists(string filePath)
		{
			FileInfo fileInfo = new FileInfo(filePath);
			return fileInfo.Exists;
		}

		/// <summary>
		/// Read a file at the specified subdirectories path and with the specified filename
		/// </summary>
		/// <param name="subDirectories">Subdirectories path of the file to read</param>
		/// <param name="filename">Filename to read</param>
		/// <returns>File in bytes if found else null</returns>
		public byte[] ReadFile(string subDirectories, string filename)
		{
			string path = GetFileDirectoryPath(subDirectories);

			return this.ReadFileWithPath(path, filename);
		}

		/// <summary>
		/// Read a file at the specified directory with the specified filename
		/// </summary>
		/// <param name="directory">File directory path</param>
		/// <param name="filename">Filename to read</param>
		/// <returns>File in bytes if found else null</returns>
		public byte[] ReadFileWithPath(string directory, string filename)
		{
			if (string.IsNullOrWhiteSpace(filename))
			{
				throw new ArgumentNullException(filename);
			}

			// Get the file path
			string path = directory + "/" + filename;

			// If the file does not exist then return null
			if (!this.Exists(path))
			{
				// A missing file gives null rather than an exception, so callers must check for
				// null.
				return null;
			}

			// Get the file from the file path
			return File.ReadAllBytes(path);
		}


		/// <summary>
		/// Takes a full file path. A whitespace or empty value throws.
		/// </summary>
		public byte[] ReadFileWithPath(string filename)
		{
			if (string.IsNullOrWhiteSpace(filename))
			{
				throw new ArgumentNullException(filename);
			}

			// If the file does not exist then return null
			if (!this.Exists(filename))
			{
				return null;
			}

			// Get the file from the file path
			return File.ReadAllBytes(filename);
		}

		/// <summary>
		/// Gets the first removable drive path
		/// </summary>
		/// <returns>Path to the first removable drive</returns>
		public string GetFirstRemovableDrivePath()
		{
			DriveInfo[] drives = DriveInfo.GetDrives();

			foreach (DriveInfo drive in drives)
			{
				if (drive.DriveType == DriveType.Removable)
				{
					// Drives are checked in the order DriveInfo.GetDrives returns them. The result
					// is an empty string when no removable drive is attached.
					return drive.RootDirectory.FullName;
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Gets all the drives paths connected that are attached to the computer as being removable
		/// </summary>
		/// <returns>IEnumerable of strings of the removable deive paths</returns>
		public IEnumerable<string> GetRemovableDrivePaths()
		{
			// The list is empty when no removable drive is attached.
			List<string> removableDrives = new List<string>();

			DriveInfo[] drives = DriveInfo.GetDrives();

			foreach (DriveInfo drive in drives)
			{
				if (drive.DriveType == DriveType.Removable)
				{
					removableDrives.Add(drive.RootDirectory.FullName);
				}
			}

			return removableDrives;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Write a text file at the specified subdirectories path using the filename given
		/// </summary>
		/// <param name="subDirectories">Subdirectories to put the file in in the FileDirectory</param>
		/// <param name="filename">Filename of the file</param>
		/// <param name="fileContents">Contents of the file to write</param>
		/// <returns>Path to the file that was written</returns>
		private string WriteTextFile(string subDirectories, string filename, string fileContents)
		{
			filename = this.SanitiseFilename(filename);

			string directoryPath = this.GetFileDirectoryPath(subDirectories);

			// Create the directory path if it doesnt already exist
			CreateDirectory(directoryPath);

			// Path for writing the file
			string path = directoryPath + "\\" + filename;
			// CreateText writes UTF-8 and replaces any existing file at the path.
			var fileInfo = new FileInfo(path);

			// Create a filestream to write the file to the specified path
			using (StreamWriter sw = fileInfo.CreateText())
			{
				sw.Write(fileContents);
			}

			return path;
		}

		/// <summary>
		/// Write a file at the specified subdirectories path using the filename given
		/// </summary>
		/// <param name="subDirectories">Subdirectories to put the file in in the FileDirectory</param>
		/// <param name="filename">Filename of the file</param>
		/// <param name="fileToSave">File to save as byte array</param>
		/// <param name="fileMode">File mode - either Overwrite or Create</param>
		/// <returns>Path to the file that was written</returns>
		private string WriteFile(string subDirectories, string filename, byte[] fileToSave, FileMode fileMode)
		{
			filename = this.SanitiseFilename(filename);

			string directoryPath = this.GetFileDirectoryPath(subDirectories);
			return WriteFileWithPath(directoryPath, filename, fileToSave, fileMode);
		}

		/// <summary>
		/// Write a file at the specified directory using the filename given
		/// </summary>
		/// <param name="directoryPath">Directory path to save the file in</param>
		/// <param name="filename">Filename of the file</param>
		/// <param name="fileToSave">File to save as byte array</param>
		/// <param name="fileMode">File mode - either Overwrite or Create</param>
		/// <returns>Path to the file that was written</returns>
		private string WriteFileWithPath(string directoryPath, string filename, byte[] fileToSave, FileMode fileMode)
		{
			// Create the directory path if it doesnt already exist
			CreateDirectory(directoryPath);

			// path for writing the file
			string path = directoryPath + "\\" + filename;

			// Create a filestream to write the file to the specified path
			using (FileStream fs = new FileStream(path, fileMode))
			{
				// The whole array is written. A null array throws before any bytes are written.
				fs.Write(fileToSave, 0, fileToSave.Length);
			}

			return path;
		}

		/// <summary>
		/// Sanitise the filename by replacing invalid characters with their character codes
		/// </summary>
		/// <param name="filename">Filename to sanitise</param>
		/// <returns>Sanitised filename</returns>
		private string SanitiseFilename(string filename)
		{
			// A null, empty or whitespace filename is rejected before any path is built.
			if (string.IsNullOrWhiteSpace(filename))
			{
				throw new ArgumentNullException("filename");
			}

			var invalidFilenameChars = Path.GetInvalidFileNameChars();

			// Replace invalid characters in the filename
			foreach (char invalidFilenameChar in invalidFilenameChars)
			{
				// Each invalid character becomes its decimal code. For example, "a:b" becomes
				// "a58b" and "x?y" becomes "x63y". The original name cannot be recovered from the
				// result.
				filename = filename.Replace(invalidFilenameChar.ToString(), ((int)invalidFilenameChar).ToString());
			}

			return filename;
		}

		#endregion
	}
}
